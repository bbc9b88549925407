using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Belderix.Enum;

namespace Belderix.Inventory
{
    /// <summary>
    /// The in-game inventory: applies purchases, picks and direct uses to the saved inventory
    /// (Generic.Instance.ivDetail), offers the mission's gun when the player lacks it, and holds the
    /// selected item that can be bought with cash.
    /// </summary>
    public class InventorySystem : MonoBehaviour
    {
        private static InventorySystem _instance;
        public static InventorySystem Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<InventorySystem>();
                }
                return _instance;
            }
        }

        [SerializeField]
        private GameObject playerInventory;
        [SerializeField]
        private SelectedItem selectedInventory;
        [SerializeField][Space][Header("......Direct Use.....")]
        private float healthInPack = 250f;
        [SerializeField]
        private float staminaInDrink = 100f;

        private InventoryDetail ivDetail
        {
            get { return Generic.Instance.ivDetail; }
        }

        /// <summary>
        /// The selected inventory item, the one the buy-with-cash button buys.
        /// </summary>
        public SelectedItem SelectedInventory
        {
            get { return selectedInventory; }
        }

        #region Offers
        /// <summary>
        /// When the player lacks the selected mission's gun, selects it and shows its purchase
        /// offer; the inventory opens after it.
        /// </summary>
        public void PurchaseRequired()
        {
            Details gun = ivDetail.getCurrentDetail(Generic.Instance.gameData.SelectedMission.Gun);
            if (!gun.purchased && !gun.picked)
            {
                selectedInventory.detail = gun;
                GameController.Instance.cPurchase.Show(gun, true);
            }
        }

        /// <summary>
        /// Shows the player's inventory panel.
        /// </summary>
        public void ShowPlayerInventory()
        {
            playerInventory.SetActive(true);
        }

        /// <summary>
        /// A random catalogue weapon the player has not purchased, or None when all are.
        /// </summary>
        public InventoryType getRandomUnpurchasedWeapon()
        {
            List<InventoryType> weapons = new List<InventoryType>();
            foreach (Details item in ivDetail.ivList)
            {
                if (item.uiGroup == InventoryGroup.Weapon && !item.purchased)
                {
                    weapons.Add(item.type);
                }
            }
            return weapons.Count > 0 ? weapons[Random.Range(0, weapons.Count)] : InventoryType.None;
        }
        #endregion

        #region Inventory
        /// <summary>
        /// Applies <paramref name="amount"/> of the item to the player at once: health packs heal,
        /// drinks refill stamina. When <paramref name="isUse"/> is set the amount is taken out of the
        /// inventory, where the purchase or pick had put it.
        /// </summary>
        /// <param name="type">Item.</param>
        /// <param name="amount">Amount used.</param>
        /// <param name="isUse">If set to <c>true</c> the amount leaves the inventory.</param>
        public void DirectUse(InventoryType type, float amount, bool isUse)
        {
            if (isUse)
            {
                ivDetail.UseItem(type, amount);
            }

            InputControl player = GameController.Instance.inputControl;
            switch (type)
            {
                case InventoryType.Health:
                    player.Health_Script.UpdateHealth(healthInPack * amount);
                    player.ShowHealthPack();
                    break;
                case InventoryType.Drinks:
                    player.GetComponent<Animator>().SetTrigger("Drink");
                    player.StaminaAdd(staminaInDrink * amount);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The item was purchased and now holds <paramref name="amount"/>: it joins the inventory and
        /// the player is told.
        /// </summary>
        /// <param name="type">Item.</param>
        /// <param name="amount">Amount held after the purchase.</param>
        public void OnInventoryPurchase(InventoryType type, float amount)
        {
            ivDetail.PickItem(type, 0);
            ShowItem(type, amount);
        }

        /// <summary>
        /// The player collected <paramref name="amount"/> of the item.
        /// </summary>
        /// <param name="type">Item.</param>
        /// <param name="amount">Amount collected.</param>
        public void OnInventoryItemPick(InventoryType type, float amount)
        {
            ivDetail.PickItem(type, amount);
            ShowItem(type, amount);
        }

        void ShowItem(InventoryType type, float amount)
        {
            Details item = ivDetail.getCurrentDetail(type);
            if (type == InventoryType.Health)
            {
                GameController.Instance.inputControl.ShowHealthPack();
            }
            GameController.Instance.gameplayUI.ShowMessage(item.name, item.amountTitle + " " + amount.ToString("00"), true);
        }
        #endregion

        /// <summary>
        /// The selected item and its buy-with-cash button.
        /// </summary>
        [System.Serializable]
        public class SelectedItem
        {
            [SerializeField]
            private Button buyCashButton;
            [System.NonSerialized]
            public Details detail;

            /// <summary>
            /// Shows or hides the button that buys the selected item with cash.
            /// </summary>
            /// <param name="isShow">If set to <c>true</c> shows it.</param>
            public void BuyCashButton(bool isShow)
            {
                buyCashButton.onClick.RemoveAllListeners();
                buyCashButton.onClick.AddListener(BuyWithCash);
                buyCashButton.gameObject.SetActive(isShow && detail != null);
            }

            void BuyWithCash()
            {
                if (Generic.Instance.Cash < detail.priceInCash)
                {
                    GameController.Instance.gameplayUI.ShowMessage(detail.name, "Not enough cash", true);
                    return;
                }
                Generic.Instance.Cash = -detail.priceInCash;
                detail.Purchased();
                Instance.OnInventoryPurchase(detail.type, detail.amount);
                BuyCashButton(false);
            }
        }
    }
}

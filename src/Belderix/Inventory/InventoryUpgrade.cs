using Belderix.Enum;
using Belderix.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Inventory
{
    /// <summary>
    /// Row of one upgrade of an item: its icon, level, value and price, and a bar of the value
    /// against the next level's. In the store its button buys the next level with cash.
    /// </summary>
    public class InventoryUpgrade : MonoBehaviour
    {
        [SerializeField]
        [Header(".....Detail....")]
        private Image icon;

        [SerializeField]
        private Text typeText;

        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Text valueText;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Image filler;

        public Button upgradeButton;

        private Details.Upgrade upgrade;
        private InventoryType ivType;

        private void Awake()
        {
            upgradeButton.onClick.AddListener(() => { OnUpgradeClick(); });
        }

        /// <summary>
        /// Shows the upgrade.
        /// </summary>
        public void SetItem(Details.Upgrade _upgrade)
        {
            upgrade = _upgrade;
            typeText.text = upgrade.type.ToString();
            icon.sprite = upgrade.Icon;
            levelText.text = upgrade.Index.ToString("00");
            valueText.text = upgrade.Value.ToString("0.##");
            priceText.text = upgrade.getUpgradePrice.ToString();
            filler.fillAmount = upgrade.Value / upgrade.NextValue;
        }

        /// <summary>
        /// Shows the upgrade of a store item; the item's type keys the saved level.
        /// </summary>
        public void SetItem(Details.Upgrade _upgrade, InventoryType _ivType, StoreItem _storeItem)
        {
            ivType = _ivType;
            SetItem(_upgrade);
        }

        /// <summary>
        /// Buys the next level with cash, or opens the no-cash panel.
        /// </summary>
        private void OnUpgradeClick()
        {
            int price = upgrade.getUpgradePrice;

            if (Generic.Instance.Cash < price)
            {
                InventoryStore.Instance.noCashPanel.SetActive(true);
                InventoryStore.Instance.itemModels.gameObject.SetActive(false);
            }
            else
            {
                upgrade.Next(ivType);
                Generic.Instance.Cash = -price;
                SetItem(upgrade);
                MainMenuController.Instance.updateDollarsText();
                MainMenuController.Instance.showSpendCurrencyParticles();
                InventoryStore.Instance.UpdateCash();
            }
        }
    }
}

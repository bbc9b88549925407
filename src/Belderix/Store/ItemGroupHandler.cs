/*
 * Builds one store tab for a single weapon group. On Start it wires the buy and add buttons, finds
 * the parent InventoryStore, creates a StoreItem for each matching inventory entry from
 * Generic.Instance, then clicks the item at itemIndex. Selecting an item swaps the 3D model shown
 * through the store's ItemModels and refreshes the detail texts, buttons and upgrade slots. A buy
 * is paid either with in-game cash, checked against the price and taken afterwards, or through
 * AdsManager's in-app purchase event; both paths end in OnPurchaseAction, while the add button
 * tops up the amount of a non-reusable item.
 */
using Belderix;
using Belderix.Enum;
using Belderix.Inventory;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Store
{
    public class ItemGroupHandler : MonoBehaviour
    {
        // Define type of group like Gun/Gear/Vehicle Gun or so
        public WeaponGroup weaponGroup;
        public InventoryStore ivStore;

        /// <summary>
        /// Position in Items of the entry clicked right after generation; it must be below the
        /// number of matching entries or ShowItems throws.
        /// </summary>
        internal int itemIndex;
        #region RequiredFields
        [Header("Item Details")]
        [SerializeField] private Text nameText;
        [SerializeField] private Text detailText;
        [SerializeField] private Text amountTitleText;
        [SerializeField] private Text amounText;
        [SerializeField] private Button addItemButton;
        [SerializeField] private Text addItemPriceText;
        [SerializeField] private Text addAmountText;
        [SerializeField] private Text cashPrice;
        [SerializeField] private Text localizedPrice;
        [Header("Required Buttons")]
        [Space(10f)]
        public GameObject selectedText;
        public GameObject buyViaCash;
        public GameObject buyViaInApp;
        private bool dataFetched = false;
        #endregion

        #region Items

        [SerializeField]
        [Header(".....Items....")]
        private StoreItem ItemPrefab=default;
        [SerializeField]
        private CanvasRenderer canvasGroup=default;


        public List<StoreItem> Items;
        /// <summary>
        /// currentItem and currentModel track the selection; currentModel is what OnEnable and
        /// OnDisable show and hide when this tab is toggled.
        /// </summary>
        internal StoreItem currentItem;
        internal GameObject currentModel;
        #endregion

        #region Upgrade
        [SerializeField]
        [Header("...Upgrade....")]
        List<InventoryUpgrade> ivUpgradeList;
        #endregion

        private void OnEnable()
        {
            if (currentModel)
            {
                currentModel.gameObject.SetActive(true);
            }
        }
        private void OnDisable()
        {
            if (currentModel)
            {
                currentModel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Listeners are added once here. ivStore is taken from the parent hierarchy, replacing any
        /// inspector value, before ShowItems runs so that it is set for the first selection.
        /// </summary>
        void Start()
        {
            //get Member
            buyViaCash.GetComponent<Button>().onClick.AddListener(() => { PurchaseViaCash(); });
            buyViaInApp.GetComponent<Button>().onClick.AddListener(() => { PurchaseViaInApp(); });
            addItemButton.onClick.AddListener(() => { OnAddItemClick(); });
            // get parent models
            ivStore = GetComponentInParent<InventoryStore>();



            //generate items
            ShowItems();
        }

        void ShowItems()
        {
            foreach (Details details in Generic.Instance.ivDetail.ivList)
            {
                // Entries are kept only when their weapon group matches this tab and they are not
                // in the Gift UI group; Items follows the order of ivList.
                if (details.weaponGroup == weaponGroup && details.uiGroup != InventoryGroup.Gift)
                {
                    StoreItem storeItem = Instantiate(ItemPrefab, canvasGroup.transform);
                    storeItem.name = details.name;
                    storeItem.SetData(this, details);
                    // Forces a unit local scale after parenting under the canvas, whatever the
                    // prefab's own scale is.
                    storeItem.transform.localScale = Vector3.one;
                    storeItem.gameObject.SetActive(true);
                    Items.Add(storeItem);
                }
            }
            // Throws if fewer than itemIndex + 1 entries matched, e.g. itemIndex 2 with only two
            // matches.
            Items[itemIndex].OnItemClick();

        }

        public void OnSelectItem(StoreItem tempItem)
        {
            if (currentItem != null)
            {
                currentItem.Selected(false);
            }
            // Before the new model is requested, the shared ItemModels is pointed at this tab's
            // previous model so GetModel hides that one. The returned model, or null when no model
            // matches the type, becomes currentModel.
            currentItem = tempItem;
            //set active models
            ivStore.itemModels.currentModel = currentModel;
            currentModel = ivStore.itemModels.GetModel(currentItem.myDetail.type);

            if (currentModel)
            {
                currentModel.gameObject.SetActive(true);
            }
            SelectedItemDetail();
        }
        void SelectedItemDetail()
        {
            if (currentItem == null) { return; }
            nameText.text = currentItem.myDetail.name;
            detailText.text = currentItem.myDetail.weaponShortDetails;
            if (addItemPriceText)
            {
                // The formats pad with zeros: a price of 50 shows as 050 and an amount of 7 as 07.
                // These four texts are filled only when addItemPriceText is assigned.
                addItemPriceText.text = currentItem.myDetail.priceInCash.ToString("000");
                amounText.text = currentItem.myDetail.amount.ToString("00");
                amountTitleText.text = currentItem.myDetail.amountTitle;
                addAmountText.text = currentItem.myDetail.pickAmount.ToString("00");
            }
            cashPrice.text = currentItem.myDetail.priceInCash.ToString();
            localizedPrice.text = "$ " + currentItem.myDetail.priceInDollar.ToString();

            // Reusable items show the two buy buttons and hide the add button and the amount row;
            // non-reusable items do the opposite.
            buyViaCash.SetActive(currentItem.myDetail.isReuse ? true : false);
            buyViaInApp.SetActive(currentItem.myDetail.isReuse ? true : false);
            addItemButton.gameObject.SetActive(currentItem.myDetail.isReuse ? false : true);

            amountTitleText.transform.parent.gameObject.SetActive(currentItem.myDetail.isReuse ? false : true);

            // A purchased item overrides the settings above: both buy buttons are hidden and
            // selectedText is shown.
            if (currentItem.myDetail.purchased)
            {
                buyViaCash.SetActive(false);
                buyViaInApp.SetActive(false);
                selectedText.SetActive(true);
            }
            else
                selectedText.SetActive(false);

            ShowUpgradeItem();
        }
        void ShowUpgradeItem()
        {
            for (int i = 0; i < ivUpgradeList.Count; i++)
            {
                // Slot i is shown only for an upgradable item that has an i-th upgrade. With four
                // slots and two upgrades, slots 0 and 1 are filled and slots 2 and 3 are hidden.
                if (currentItem.myDetail.IsUpgrade && i < currentItem.myDetail.upgradeList.Count)
                {
                    ivUpgradeList[i].gameObject.SetActive(true);
                    ivUpgradeList[i].upgradeButton.gameObject.SetActive(true);
                    ivUpgradeList[i].SetItem(currentItem.myDetail.upgradeList[i], currentItem.myDetail.type, currentItem);
                }
                else
                {
                    ivUpgradeList[i].gameObject.SetActive(false);
                    ivUpgradeList[i].upgradeButton.gameObject.SetActive(false);

                }
            }
        }
        //purchase add Item
        private void OnAddItemClick()
        {
            int cash = Generic.Instance.Cash;

            // The comparison is strict, so cash equal to the price is enough. On a shortage the
            // no-cash panel is shown, the item models are hidden, and an analytics event records
            // the current cash.
            if (cash < currentItem.myDetail.priceInCash)
            {
                InventoryStore.Instance.noCashPanel.SetActive(true);
                InventoryStore.Instance.itemModels.gameObject.SetActive(false);
                AdsManager.Instance.SetEventWithParam("Inventory Store", "Nont enough cash", cash);
            }
            else
            {
                print("Add Item");
                currentItem.myDetail.picked = true;
                // Each add raises the amount by pickAmount: for example, 5 plus 10 gives 15, shown
                // as 15.
                currentItem.myDetail.amount += currentItem.myDetail.pickAmount;
                amounText.text = currentItem.myDetail.amount.ToString("00");
                Generic.Instance.Cash = -currentItem.myDetail.priceInCash;
                MainMenuController.Instance.updateDollarsText();
                MainMenuController.Instance.showSpendCurrencyParticles();
                InventoryStore.Instance.UpdateCash();
            }
        }
        //purchase gun
        public void PurchaseViaCash()
        {

            int cash = Generic.Instance.Cash;

            if (cash < currentItem.myDetail.priceInCash)
            {
                InventoryStore.Instance.noCashPanel.SetActive(true);
                InventoryStore.Instance.itemModels.gameObject.SetActive(false);
                AdsManager.Instance.SetEventWithParam("Inventory Store", "Nont enough cash", cash);
            }
            else
            {
                print("purchase Gun");
                // The item is marked purchased before the cash is updated and the currency display
                // and particles refresh.
                OnPurchaseAction();
                Generic.Instance.Cash = -currentItem.myDetail.priceInCash;
                MainMenuController.Instance.updateDollarsText();
                MainMenuController.Instance.showSpendCurrencyParticles();
                InventoryStore.Instance.UpdateCash();
            }
        }
        public void PurchaseViaInApp()
        {
            if (AdsManager.Instance)
            {
                // The handler is attached before the purchase starts, so it is in place however
                // soon the result is raised.
                AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
                AdsManager.Instance.PurchaseProduct(currentItem.myDetail.inappSKU);
                AdsManager.Instance.SetEventWithParam("Inventory Store", "Purchase Click " + currentItem.myDetail.name, 0);
            }
        }

        private void Instance_OnItemPurchased(bool _result, string _productID)
        {
            if (_result)
            {
                OnPurchaseAction();
                AdsManager.Instance.SetEventWithParam("Inventory Store", "Purchase Success:" + _productID, 0);
            }
            // Unsubscribes on success and on failure alike, so each subscription handles a single
            // result.
            AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
        }

        void OnPurchaseAction()
        {
            // Sets the same button state that SelectedItemDetail gives a purchased item, then
            // plays a click sound.
            currentItem.myDetail.Purchased();
            selectedText.SetActive(true);
            buyViaCash.SetActive(false);
            buyViaInApp.SetActive(false);
            selectedText.gameObject.SetActive(true);
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        }

    }
}

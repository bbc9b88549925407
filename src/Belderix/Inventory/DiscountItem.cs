using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Inventory
{
    /// <summary>
    /// Tile of the discount offer for one unpurchased item: its name and icon, the usual price and
    /// the store price of the discount SKU. Its button buys the item in-app through that SKU.
    /// </summary>
    public class DiscountItem : MonoBehaviour
    {
        [SerializeField]
        [Header(".....Detail....")]
        private Text nameText;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text oldPriceText;

        [SerializeField]
        private Text discountPriceText;

        [SerializeField]
        private Button buyButton;

        public Details myDetail;

        private void Awake()
        {
            buyButton.onClick.AddListener(() => { Buy(); });
        }

        /// <summary>
        /// Shows myDetail on the tile and adds its discount SKU to the game's SKUs.
        /// </summary>
        public void SetDetail()
        {
            nameText.text = myDetail.name;
            icon.sprite = myDetail.ivSprite;
            oldPriceText.text = "$ " + myDetail.priceInDollar.ToString();
            discountPriceText.text = AdsManager.Instance.GetLocalizedPrice(myDetail.discountSKU);
            Generic.Instance.AddSKU(myDetail.discountSKU);
        }

        private void Buy()
        {
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
                AdsManager.Instance.PurchaseProduct(myDetail.discountSKU);
            }
        }

        /// <summary>
        /// A paid discount SKU owns the item and takes it out of the offer.
        /// </summary>
        private void Instance_OnItemPurchased(bool _result, string _productID)
        {
            AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
            if (_result && _productID == myDetail.discountSKU)
            {
                myDetail.Purchased();
                DiscountOffer.Instance.PurchasedItem(this);
            }
        }
    }
}

/*
 * Shows one revive-pack offer and buys it through AdsManager. RevivePurchase assigns myData and
 * then calls SetValue, which fills the labels. Buy starts the store purchase. When the purchase
 * succeeds for this item's SKU, BuyButtonCallBack passes the pack reward to
 * Generic.Instance.RevivePack and closes the parent RevivePurchase panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    public class ReviveItem : MonoBehaviour
    {


        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Text rewardText;
        [SerializeField]
        private Image rewardImage;

        public RevivePurchase.Item myData;

        public void Buy()
        {
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnItemPurchased += BuyButtonCallBack;
                AdsManager.Instance.PurchaseProduct(myData.sku);
                AdsManager.Instance.CustomEvent("Revive_Pack_Click");
            }
        }

        private void BuyButtonCallBack(bool result, string sku)
        {
            // Detached on any result, so after a failed purchase a new Buy click is needed to
            // listen again.
            AdsManager.Instance.OnItemPurchased -= BuyButtonCallBack;
            if (result == true && sku == this.myData.sku)
            {
                Generic.Instance.RevivePack = myData.reward;
                GetComponentInParent<RevivePurchase>().OnBackButtonClick();
            }
        }

        public void SetValue()
        {
            titleText.text = myData.title;
            rewardText.text = myData.reward.ToString();
            // Fallback price, e.g. 0.99 shows as $0.99; it is replaced by the store's localized
            // price unless that returns the "-- --" placeholder.
            priceText.text = "$" + myData.defaultPrice.ToString("0.00");
            rewardImage.sprite = myData.rewardSprite;

            if (AdsManager.Instance && AdsManager.Instance.GetLocalizedPrice(myData.sku) != "-- --")
            {
                priceText.text = AdsManager.Instance.GetLocalizedPrice(myData.sku);
            }

        }
    }
}

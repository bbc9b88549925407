using Belderix.Enum;
using UnityEngine;
using UnityEngine.UI;

// Represents a single loot item card that animates and delivers its reward to the player's inventory.
namespace Belderix.Inventory
{
    public class LootsItem : MonoBehaviour
    {
        [SerializeField] private Text Title = null;
        [SerializeField] private Text Amount = null;
        [SerializeField] private Image Icon = null;
        [SerializeField] private GameObject collect;
        private Details ivDetail = null;

        public void ShowDetail(InventoryType type)
        {

            ivDetail = Generic.Instance.ivDetail.getCurrentDetail(type);

            if (ivDetail != null)
            {
                ShowDetail(ivDetail.name,
                    ivDetail.amountTitle + " : " + ivDetail.pickAmount.ToString("00"),
                    ivDetail.ivSprite);
            }
        }

        public void ShowDetail(string title, string description, Sprite icon)
        {
            Title.text = title;
            Amount.text = description;
            Icon.sprite = icon;
        }

        /// <summary>
        ///  Enables the animator to start the collect animation and adds the item's pick amount to the inventory.
        /// </summary>

        public void OnButtonClick()
        {
            GetComponent<Animator>().enabled = true;

            if (ivDetail != null)
                ivDetail.amount += ivDetail.pickAmount;
        }

        public void Collected()
        {
            collect.gameObject.SetActive(true);
        }
    }
}

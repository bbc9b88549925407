using Belderix.Enum;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Inventory
{
    /// <summary>
    /// Slot of one item in the player's inventory, showing its icon and the amount held. It links
    /// itself to its item's Details, so InventoryDetail shows it, with its Button enabled and
    /// first, when the item is picked, hides it when dropped and updates it when used.
    /// </summary>
    public class InventoryItem : MonoBehaviour
    {
        [SerializeField]
        private InventoryType type;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text countText;

        private void Awake()
        {
            Details detail = Generic.Instance.ivDetail.getCurrentDetail(type);
            detail.inventoryItem = this;
            SetDetail(detail);
            gameObject.SetActive(detail.picked);
        }

        public void SetDetail(Details detail)
        {
            icon.sprite = detail.ivSprite;
            countText.text = detail.amount.ToString("00");
        }
    }
}

using System.Collections.Generic;
using Belderix.Enum;
using UnityEngine;

namespace Belderix.Inventory
{
    /// <summary>
    /// Items lying in the world. While the player stands in its trigger the generic button shows;
    /// pressing it adds each item's pick amount to the inventory and removes the pickup.
    /// </summary>
    public class PickUpItem : MonoBehaviour
    {
        [SerializeField]
        private Sprite iconSprite;

        [SerializeField]
        private List<InventoryType> items = new List<InventoryType>();

        public void SetPickUpItem(List<InventoryType> itemsList)
        {
            items = itemsList;
        }

        /// <summary>
        /// Shows or hides the pick-up button.
        /// </summary>
        public void PickUpItemUI(bool isActive)
        {
            if (isActive)
                GamePlayUI.onClick += OnButtonClick;
            else
                GamePlayUI.onClick -= OnButtonClick;

            GameController.Instance.gameplayUI.ShowButton(iconSprite, isActive);
        }

        private void OnButtonClick()
        {
            GamePlayUI.onClick -= OnButtonClick;
            GameController.Instance.gameplayUI.ShowButton(iconSprite, false);

            foreach (InventoryType type in items)
            {
                Details detail = Generic.Instance.ivDetail.getCurrentDetail(type);
                if (detail != null)
                {
                    InventorySystem.Instance.OnInventoryItemPick(type, detail.pickAmount);
                }
            }

            Destroy(gameObject);
        }
    }
}

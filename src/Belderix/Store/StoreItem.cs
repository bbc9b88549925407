using Belderix.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Store
{
    /// <summary>
    /// Tile of one item in a store group. Its button selects the item in the group, which then
    /// shows the item's details, model and upgrades.
    /// </summary>
    public class StoreItem : MonoBehaviour
    {
        [SerializeField]
        [Header(".....Detail....")]
        private Text nameText;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private GameObject ownedObject;

        [SerializeField]
        private GameObject selectedFrame;

        private ItemGroupHandler handler;
        public Details myDetail;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => { OnItemClick(); });
        }

        /// <summary>
        /// Keeps the group and the item, and shows the item on the tile.
        /// </summary>
        public void SetData(ItemGroupHandler _handler, Details _detail)
        {
            handler = _handler;
            myDetail = _detail;
            nameText.text = myDetail.name;
            icon.sprite = myDetail.ivSprite;
            priceText.text = myDetail.priceInCash.ToString();
            ownedObject.SetActive(myDetail.purchased);
        }

        public void OnItemClick()
        {
            handler.OnSelectItem(this);
            Selected(true);
        }

        /// <summary>
        /// Shows or hides the selection frame, and whether the item is owned by now.
        /// </summary>
        public void Selected(bool isSelected)
        {
            selectedFrame.SetActive(isSelected);
            ownedObject.SetActive(myDetail.purchased);
        }
    }
}

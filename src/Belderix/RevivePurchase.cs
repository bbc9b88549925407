/*
 * Fills the revive-pack store panel from the items list and closes it. In Start, when IsAdded is
 * set, it reuses the ReviveItem objects already in uiItems and pairs uiItems[i] with items[i];
 * otherwise it instantiates one itemPrefab per item under rewardGroups. Both paths register each
 * shown SKU with Generic.Instance.AddSKU. Closing leads back into the death flow: with packs in
 * stock it asks GameController to wait for mission failure, otherwise it fails the mission.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belderix
{
    public class RevivePurchase : MonoBehaviour
    {
        /// <summary>
        /// One offer: its store SKU, a fallback price, and the number of revive packs it grants.
        /// </summary>
        [System.Serializable]
        public class Item
        {
            public string title;
            public string sku;
            public float defaultPrice;
            public int reward;
            public Sprite rewardSprite;
        }


        public bool IsAdded;
        [SerializeField]
        private ReviveItem itemPrefab;
        [SerializeField]
        private CanvasRenderer rewardGroups;
        [SerializeField]
        private List<Item> items;
        [SerializeField]
        private List<ReviveItem> uiItems;

        void Start()
        {
            if (IsAdded)
            {
                OnAddItem();
            }
            else
            {
                uiItems = new List<ReviveItem>();
                CreatItem();
            }
        }

        private void CreatItem()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Without rewardGroups, no items are created and no SKUs are registered.
                if (rewardGroups != null)
                {
                    ReviveItem newItem = Instantiate(itemPrefab, rewardGroups.transform);
                    newItem.transform.localScale = Vector3.one;
                    newItem.name = items[i].title;
                    newItem.myData = items[i];
                    newItem.gameObject.SetActive(true);
                    newItem.SetValue();
                    Generic.Instance.AddSKU(items[i].sku);
                }
            }
        }

        /// <summary>
        /// Entries are matched by index, so items needs at least as many entries as uiItems.
        /// </summary>
        private void OnAddItem()
        {
            for (int i = 0; i < uiItems.Count; i++)
            {
                if (rewardGroups != null)
                {
                    uiItems[i].myData = items[i];
                    uiItems[i].gameObject.SetActive(true);
                    uiItems[i].SetValue();
                    Generic.Instance.AddSKU(items[i].sku);
                }
            }
        }
        #region Callbacks
        /// <summary>
        /// Called by the back button and by ReviveItem after a successful purchase.
        /// </summary>
        public void OnBackButtonClick()
        {
            if (Generic.Instance.RevivePack > 0)
            {
                GameController.Instance.WaitForMissionFailed();
            }
            else
            {
                GameController.Instance.OnMissionFailed();
            }
            gameObject.SetActive(false);
        }
        #endregion
    }
}

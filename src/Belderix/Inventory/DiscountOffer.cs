/*
 * Builds a hidden discount card for each unpurchased item that has a discount offer, then shows
 * one random card at a time, swapping every ten seconds. Start sets the static Instance, reads the
 * inventory details from Generic and calls Create. ShowItem restarts itself by name to keep
 * cycling. PurchasedItem drops a bought card and hides the whole panel once no cards remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Belderix.Inventory
{
    public class DiscountOffer : MonoBehaviour
    {
        public static DiscountOffer Instance;

        [SerializeField]
        private DiscountItem discountItemPrefab;
        [SerializeField]
        private CanvasRenderer canvasParent;
        InventoryDetail ivDetail;

        List<DiscountItem> itemsList;
        DiscountItem currentItem;

        /// <summary>
        /// Only Create sets this, so ShowItems starts no cycle while the list is still empty.
        /// </summary>
        bool hasItem;
        void Start()
        {
            Instance = this;
            ivDetail = Generic.Instance.ivDetail;
            Create();
        }

        void Create()
        {
            itemsList = new List<DiscountItem>();
            foreach (Details a in ivDetail.ivList)
            {
                if (!a.purchased && a.hasDiscountOffer)
                {
                    currentItem = Instantiate(discountItemPrefab, canvasParent.transform);
                    currentItem.transform.localScale = Vector3.one;
                    itemsList.Add(currentItem);
                    currentItem.myDetail = a;
                    currentItem.SetDetail();
                    currentItem.gameObject.SetActive(false);
                    hasItem = true;
                }

            }
            ShowItems();
        }

        void ShowItems()
        {
            if (hasItem)
            {
                // Stopping by name first keeps just one cycle running when OnEnable and Create
                // both call this.
                StopCoroutine("ShowItem");
                StartCoroutine("ShowItem");
            }
        }

        IEnumerator ShowItem()
        {
            if (currentItem)
            {
                currentItem.gameObject.SetActive(false);
            }
            // The int overload of Random.Range excludes its upper bound, so with three cards the
            // index is 0, 1 or 2, and the same card may repeat.
            currentItem = itemsList[Random.Range(0, itemsList.Count)];
            if (currentItem)
            {
                currentItem.gameObject.SetActive(true);
                // The card starts 500 units to the left, so the tween slides it back to the
                // centre.
                currentItem.transform.localPosition = new Vector3(-500, 0, 0);
                LeanTween.move(currentItem.gameObject.GetComponent<RectTransform>(), Vector3.zero, 0.5F).setEase(LeanTweenType.easeOutBack);
            }
            yield return new WaitForSeconds(10);
            StopCoroutine("ShowItem");
            StartCoroutine("ShowItem");
        }

        void OnEnable()
        {
            ShowItems();
        }

        public void PurchasedItem(DiscountItem _item)
        {
            _item.gameObject.SetActive(false);
            itemsList.Remove(_item);
            if (itemsList.Count.Equals(0))
            {
                // Deactivating the object also stops the running ShowItem coroutine.
                gameObject.SetActive(false);
            }
            else
            {
                ShowItems();
            }
        }
    }
}

/*
 * Runs a daily loot screen. Start calls Check, which uses PlayerPrefs to work out which day in the
 * loots.days cycle is current and whether today's reward is still unclaimed, then draws the day
 * cards and a random sample of hint cards. Open plays the box animation, and after 1.5 s Show
 * marks today claimed while CardAnimation flies one LootsItem per inventory type of the chosen day
 * into the group. CollectItems credits those items, and ResetLoots animates them away before
 * calling Check again. Buy lets a purchase through AdsManager open the day the player last
 * selected instead.
 */
using Belderix.Enum;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Manages the daily loot reward screen — determines which day's loot is available, animates the reveal, and collects the items into the player's inventory.
namespace Belderix.Inventory
{
    public class LootsStore : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs counter of how many distinct calendar days have been seen; Check takes it
        /// modulo the number of days to pick the current day card.
        /// </summary>
        private string lootDayString = "LootsDay";

        [Header("............Main Screen............")]
        [Space]
        [SerializeField]
        private Loots loots;

        /// <summary>
        /// Day whose items CardAnimation spawns; Check sets it for today, a successful purchase
        /// sets it to the clicked day, and it stays null when today is already claimed and nothing
        /// was bought.
        /// </summary>
        private Loots.Day currentDay;

        [SerializeField] private GameObject lootsBox;

        [SerializeField] private LootsItem itemPrefab;

        [SerializeField] private CanvasRenderer groupObject;

        [SerializeField] private Button Collect = null;

        [SerializeField] private Text NextTimeHint = null;

        [SerializeField] private Text timer = null;

        [Header(".........Animation.............")]
        [SerializeField] private GameObject startPoint;

        /// <summary>
        /// Target positions for the flying cards, indexed in spawn order, so the list needs at
        /// least as many entries as the longest types list of any day.
        /// </summary>
        [SerializeField] private List<GameObject> endPoint;

        private Animator boxAnimator, storeAnimator;

        private System.TimeSpan timeSpan;

        private System.DateTime dateTime;

        /// <summary>
        /// Per-day PlayerPrefs key built in Check; a value of 1 means Show has claimed today's
        /// loot, and any other value means it is unclaimed.
        /// </summary>
        private string lootsString;

        private List<LootsItem> itemsList;

        /// <summary>
        /// Order matters: Check sets each day's isCollected before ShowMainItem draws the cards,
        /// and ShowHintsItem must build hintItemsList before OnMainItemClick(1) selects the first
        /// day and shows its hints.
        /// </summary>
        void Start()
        {
            Check();
            loots.ShowMainItem();
            loots.ShowHintsItem();
            loots.OnMainItemClick(1);
            Generic.Instance.AddSKU(loots.SKU);
        }

        private void OnEnable()
        {
            lootsBox.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            lootsBox.gameObject.SetActive(false);
        }

        /// <summary>
        /// While nothing can be opened, shows the time left until local midnight; at 21:30:15 the
        /// span is 2:29:45, shown as "02 : 29 : 45".
        /// </summary>
        private void Update()
        {
            if (!loots.IsAvailable)
            {
                dateTime = System.DateTime.Now;
                timeSpan = dateTime.Date.AddDays(1) - dateTime;
                timer.text = timeSpan.Hours.ToString("00") + " : " + timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00");
            }
        }

        /// <summary>
        /// Check runs again after every collection, so each listener is removed before it is added
        /// to keep one handler per button.
        /// </summary>
        private void References()
        {
            loots.OpenButton.onClick.RemoveAllListeners();
            loots.OpenButton.onClick.AddListener(()=> { Open(); });

            loots.BuyButton.onClick.RemoveAllListeners();
            loots.BuyButton.onClick.AddListener(() => { Buy(); });

            Collect.onClick.RemoveAllListeners();
            Collect.onClick.AddListener(() => { CollectItems(); });

            storeAnimator = GetComponent<Animator>();

            boxAnimator = lootsBox.GetComponent<Animator>();
        }

        public void Check()
        {
            References();

            loots.IsAvailable = false;
            dateTime = System.DateTime.Now;

            lootsString = "Loots_" + dateTime.DayOfYear.ToString();

            print(lootsString);

            // First visit on this day of the year: the key is stored as unclaimed and the day
            // counter advances; the counter defaults to -1, so the very first day becomes 0.
            if (!PlayerPrefs.HasKey(lootsString))
            {
                PlayerPrefs.SetInt(lootsString, 0);

                PlayerPrefs.SetInt(lootDayString, PlayerPrefs.GetInt(lootDayString, -1) + 1);
            }

            // With 7 days and a counter of 9, CurrentIndex is 2.
            loots.CurrentIndex = PlayerPrefs.GetInt(lootDayString, 0) % loots.days.Count;

            int val = PlayerPrefs.GetInt(lootsString, 0);

            // Any value other than 1, including a missing key, means today's day can still be
            // opened.
            if ( val != 1)
            {
                loots.IsAvailable = true;
                currentDay = loots.days[(loots.CurrentIndex >= loots.days.Count) ? 0 : loots.CurrentIndex];
            }

            // Days before the current index are marked collected and days after it are not; the
            // current day counts as collected only when it is no longer available. With index 2
            // and today claimed, days 0 to 2 are collected and 3 onward stay open.
            for (int i = 0; i < loots.days.Count; i++)
            {
                loots.days[i].isCollected = loots.IsAvailable && i == loots.CurrentIndex ? false : ( i > loots.CurrentIndex ? false : true);

                // mainItemsList is still null on the first Check from Start, because ShowMainItem
                // has not run yet, so cards are greyed out here only on later calls.
                if (loots.days[i].isCollected && loots.mainItemsList != null && loots.mainItemsList.Count > i && loots.mainItemsList[i] != null)
                {
                    loots.mainItemsList[i].Collected();
                    loots.mainItemsList[i].GetComponent<Button>().interactable = false;
                }
            }

            loots.OpenButton.gameObject.SetActive(loots.IsAvailable);
            NextTimeHint.gameObject.SetActive(!loots.IsAvailable);
        }

        /// <summary>
        ///  First called the animator's method Ready.
        /// </summary>
        private void Open()
        {
            // The box animation plays first; Show is delayed 1.5 s to let it run before the cards
            // spawn.
            if(loots.IsAvailable)
            {
                boxAnimator.SetTrigger("Ready");
                storeAnimator.SetBool("Out", true);
                Invoke("Show", 1.5f);
                MainMenuController.Instance.HideTopBar();
            }
        }

        private void Buy()
        {
            if (AdsManager.Instance)
            {
                // The handler below checks both the result and the SKU before acting on a
                // purchase.
                AdsManager.Instance.OnItemPurchased += AdsManager_OnInappItemPurchase;
                AdsManager.Instance.PurchaseProduct(loots.SKU);
            }
        }

        private void AdsManager_OnInappItemPurchase(bool result, string sku)
        {
            if (result && sku == loots.SKU)
            {
                // A purchase opens the day the player last clicked (mainClickID), not necessarily
                // today's day, and makes it available for this open.
                currentDay = loots.days[loots.mainClickID];
                loots.IsAvailable = true;
                NextTimeHint.gameObject.SetActive(false);
                Open();
            }
        }

        /// <summary>
        ///  Show() called the animator's method Open, after animation is finished CardAnimation() is going to work to create the images one by one.
        /// </summary>
        private void Show()
        {
            if (currentDay != null)
            {
                loots.IsAvailable = false;
                boxAnimator.SetTrigger("Open");
                // Only an open of today's day stores the claim in PlayerPrefs; an open unlocked by
                // buying another day leaves today's key untouched.
                if (currentDay == loots.days[loots.CurrentIndex])
                    PlayerPrefs.SetInt(lootsString, 1);
                StartCoroutine(CardAnimation());
            }

            CancelInvoke("Show");
        }

        private IEnumerator CardAnimation()
        {
            // Cards from a previous open are destroyed before the new set is built.
            if (itemsList != null && itemsList.Count > 0)
            {
                for (int i = 0; i < itemsList.Count; i++)
                {
                    Destroy(itemsList[i].gameObject);
                }
            }
            itemsList = new List<LootsItem>();
            itemsList.Clear();

            int index = 0;

            // One card per inventory type of the day: it starts at half scale at startPoint,
            // tweens over 0.25 s to its endPoint slot at full size, then is reparented into
            // groupObject so the group's layout holds it.
            foreach (InventoryType type in currentDay.types)
            {
                LootsItem temp = Instantiate(itemPrefab, groupObject.transform.parent);
                temp.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                temp.transform.position = startPoint.transform.position;
                temp.gameObject.SetActive(true);
                temp.gameObject.name = type.ToString();
                temp.ShowDetail(type);

                LeanTween.move(temp.gameObject, endPoint[index].transform, 0.25f);
                LeanTween.scale(temp.gameObject, Vector3.one, 0.25f);

                yield return new WaitForSeconds(0.25f);

                temp.transform.SetParent(groupObject.transform);
                temp.transform.localScale = Vector3.one;
                itemsList.Add(temp);
                index++;
            }
            // Collect is shown only after all cards have landed and been added to itemsList.
            Collect.gameObject.SetActive(true);
            StopCoroutine("CardAnimation");
        }
        /// <summary>
        ///  Collecting the items in the box.
        /// </summary>
        private void CollectItems()
        {
            // Each card's OnButtonClick starts its animator and adds its pickAmount to the
            // matching inventory Details.
            foreach(LootsItem item in itemsList)
            {
                item.OnButtonClick();
            }

            Collect.gameObject.SetActive(false);

            StartCoroutine(ResetLoots());
        }

        /// <summary>
        /// Waits 1 s for the collect animations, then sends the cards back to startPoint one every
        /// 0.25 s, shrinking to zero, before restoring the animators and top bar. The closing Check
        /// recomputes availability, so after today's open it hides Open and shows the countdown.
        /// </summary>
        IEnumerator ResetLoots()
        {
            yield return new WaitForSeconds(1f);

            foreach (LootsItem item in itemsList)
            {
                item.transform.SetParent(transform);
                LeanTween.move(item.gameObject, startPoint.transform, 0.25f);
                LeanTween.scale(item.gameObject, Vector3.zero, 0.25f);

                yield return new WaitForSeconds(0.25f);

                item.gameObject.SetActive(false);
            }
            boxAnimator.SetTrigger("Start");
            storeAnimator.SetBool("Out", false);
            MainMenuController.Instance.ShowTopBar();
            Check();
            StopCoroutine("ResetLoots");
        }

        /// <summary>
        /// Inspector-set data and UI for the day cards and hint cards; the internal fields hold
        /// runtime state written by Check and OnMainItemClick.
        /// </summary>
        [System.Serializable]
        private class Loots
        {
            internal bool IsAvailable = false;

            internal int CurrentIndex = 0;

            public int hintMax = 5;

            public Button OpenButton;

            public Button BuyButton;

            internal int mainClickID;

            public LootsItem mainItemPrefab;

            public List<Day> days;

            public CanvasRenderer mainGroup;

            public bool IsAdded = false;

            public List<LootsItem> mainItemsList;

            public LootsItem hintItem;

            public CanvasRenderer hintGroup;

            private List<LootsItem> hintItemsList;

            public string SKU;

            [System.Serializable]
            public class Day
            {
                public string Name;
                public int NO;
                public Sprite mainIcon;
                public bool isCollected;
                public List<InventoryType> types;

                internal LootsItem mainItem;
            }

            /// <summary>
            /// When IsAdded is true, the cards already in mainItemsList are reused in order, so the
            /// list must hold one card per day; otherwise a new list and new cards under mainGroup
            /// are created.
            /// </summary>
            public void ShowMainItem()
            {
                LootsItem temp = null;
                int sNum = 0;
                if(!IsAdded)
                    mainItemsList = new List<LootsItem>();

                foreach (Day item in days)
                {
                    if (IsAdded)
                    {
                        temp = mainItemsList[sNum++];
                    }

                    else
                    {
                        temp = Instantiate(mainItemPrefab, mainGroup.transform);
                        temp.transform.localScale = Vector3.one;
                        mainItemsList.Add(temp);
                    }

                    temp.gameObject.SetActive(true);
                    temp.name = item.Name;

                    temp.ShowDetail(
                        item.isCollected ? "Collected" : item.Name,
                        "Day " + item.NO,
                        item.mainIcon);

                    item.mainItem = temp;

                    Button tempButton = temp.GetComponent<Button>();

                    // Only unclaimed days get a click handler; each lambda captures its own Day
                    // and passes that day's NO to OnMainItemClick.
                    if (!item.isCollected)
                    {
                        tempButton.onClick.RemoveAllListeners();
                        tempButton.onClick.AddListener(() => { OnMainItemClick(item.NO); });
                    }
                    else
                    {
                        temp.Collected();
                        tempButton.interactable = false;
                    }
                }
            }

            /// <summary>
            /// Builds one hidden hint card per inventory Details entry; OnMainItemClick later
            /// decides which of them are visible.
            /// </summary>
            public void ShowHintsItem()
            {
                hintItemsList = new List<LootsItem>();

                LootsItem temp = null;

                foreach (Details item in Generic.Instance.ivDetail.ivList)
                {
                    temp = Instantiate(hintItem, hintGroup.transform);

                    temp.name = item.name;

                    temp.transform.localScale = Vector3.one;

                    temp.gameObject.SetActive(false);
                    temp.ShowDetail(item.name, item.amountTitle + " : " + item.pickAmount.ToString("00"), item.ivSprite);
                    hintItemsList.Add(temp);
                }
            }

            /// <summary>
            /// Selects a day by its NO: Open is offered only when that day is the current one and
            /// still available, otherwise Buy is shown.
            /// </summary>
            public void OnMainItemClick(int _index)
            {
                mainClickID = _index - 1;

                BuyButton.gameObject.SetActive((mainClickID == CurrentIndex && IsAvailable) ? false : true);

                OpenButton.gameObject.SetActive((mainClickID == CurrentIndex && IsAvailable) ? true : false);

                foreach (LootsItem item in hintItemsList)
                {
                    if(item.gameObject.activeInHierarchy)
                        item.gameObject.SetActive(false);
                }

                // Shows min(hintMax, hint count) distinct random hints; when a pick is already
                // visible, i is decremented so the draw repeats. With hintMax 5 and 12 hints, five
                // different hints end up visible.
                for (int i = 0; i < Mathf.Min(hintMax, hintItemsList.Count); i++)
                {
                    GameObject temp = hintItemsList[Random.Range(0, hintItemsList.Count)].gameObject;

                    if (!temp.activeInHierarchy)
                    {
                        temp.SetActive(true);
                    }
                    else
                    {
                        i -= 1;
                    }
                }
            }
        }
        
    }
}

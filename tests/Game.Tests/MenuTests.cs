/*
 * Exercises the main menu's features by clicking their buttons, reading and writing private fields
 * by name through Get, Set and Call, and advancing Host by frames and seconds. Progress is kept in
 * PlayerPrefs keys such as UnlockedMission, GameLevel, GameXP, GameCash and per-item keys, so a
 * test seeds the keys it needs before Menu loads the scene and reads them back afterwards. In-app
 * purchases go through AdsManager, and the tests expect an unpaid answer logged as "Billing: <sku>
 * not paid" unless PayNext set up a paid one. The loot, discount and cross-promotion screens are
 * assembled in Host.Build from a tile registered with Host.MakePrefab and hung under the menu
 * controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Belderix;
using Belderix.Enum;
using Belderix.Inventory;
using Belderix.Store;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.SceneKit;

namespace Game.Tests
{
    /// <summary>The main menu's jobs: mission tiles, XP, store, daily loot, discount offer, cross-promotion, level buttons.</summary>
    public class MenuTests : GameTest
    {
        #region Helpers

        internal static void Menu()
        {
            // Scenes are registered before loading, and two simulated seconds run before any test
            // reads the menu.
            Scenes.Register();
            SceneManager.LoadScene("MainMenu");
            Host.RunSeconds(2f);
        }

        /// <summary>The game exits (the inventory asset saves itself) and starts again on the menu.</summary>
        internal static void Restart()
        {
            // ivDetail and the Generic object are destroyed and isCreated is reset, so loading the
            // menu again builds a new Generic; the upgrade test relies on this to show its values
            // were read back from storage.
            UnityEngine.Object.Destroy(Generic.Instance.ivDetail);
            UnityEngine.Object.Destroy(Generic.Instance.gameObject);
            Generic.isCreated = false;
            Menu();
        }

        /// <summary>The next purchase of the SKU answers paid, raised before the stand-in's unpaid answer.</summary>
        internal static void PayNext(string sku)
        {
            // A field-like event can only be raised inside its class, so its backing delegate is
            // read by reflection under the event's name.
            FieldInfo field = typeof(AdsManager).GetField("OnItemPurchased", BindingFlags.Instance | BindingFlags.NonPublic);
            Action<bool, string> pay = null;
            pay = (paid, id) =>
            {
                // The handler only reacts to an unpaid answer for this SKU, and it unsubscribes
                // before raising the paid answer to every listener, so it acts on one purchase
                // only.
                if (paid || id != sku) return;
                AdsManager.Instance.OnItemPurchased -= pay;
                ((Action<bool, string>)field.GetValue(AdsManager.Instance))?.Invoke(true, sku);
            };
            AdsManager.Instance.OnItemPurchased += pay;
        }

        private static string Shown(Component c, string field) => c.Get<Text>(field).text;

        /// <summary>
        /// The store may be inactive, so it is found with inactive children included, switched on,
        /// and given one frame before its group handler is read.
        /// </summary>
        private static ItemGroupHandler Store()
        {
            InventoryStore store = MainMenuController.Instance.GetComponentInChildren<InventoryStore>(true);
            store.gameObject.SetActive(true);
            Host.Frame();
            return store.GetComponentInChildren<ItemGroupHandler>();
        }

        /// <summary>
        /// If no item has that name, Find returns null and the call throws.
        /// </summary>
        private static void Select(ItemGroupHandler group, string item) => group.Items.Find(i => i.name == item).GetComponent<Button>().onClick.Invoke();

        #endregion

        #region Mission select and XP

        [Fact]
        public void MissionTilesShowSelectUnlockAndLockedFromTheSavedProgress()
        {
            // With UnlockedMission 2 and Generic built before the menu loads, the tiles read
            // "number price label interactable": 1 UNLOCK, 2 SELECT and 3 LOCKED and not
            // clickable.
            PlayerPrefs.SetInt("UnlockedMission", 2);
            Scenes.Register();
            Host.Build(Scenes.MakeGeneric);
            Host.Frame();
            SceneManager.LoadScene("MainMenu");
            Host.RunFrames(2);

            string Tile(int no)
            {
                GameObject tile = GameObject.Find("Mission " + no);
                return string.Join(" ", tile.GetComponentsInChildren<Text>().Select(t => t.text)) + " " + tile.GetComponent<Button>().interactable;
            }
            Assert.Equal("01 500 UNLOCK True", Tile(1));
            Assert.Equal("02 1000 SELECT True", Tile(2));
            Assert.Equal("03 1500 LOCKED False", Tile(3));

            // Clicking the locked tile must leave the game on MainMenu.
            GameObject.Find("Mission 3").GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(3);
            Assert.Equal("MainMenu", Host.ActiveScene);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void XpPanelRegistersAndAFirstStartReachesLevelOne()
        {
            // On a fresh install the panel shows level "1" and XP "00", and GameLevel 1 and GameXP
            // 0 are saved.
            Menu();
            XPs xps = MainMenuController.Instance._XPs;
            Assert.True(xps);
            Assert.Equal("1 00", Shown(xps, "noText") + " " + Shown(xps, "count"));
            Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("GameLevel"), PlayerPrefs.GetInt("GameXP") });
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(1, 0, 223, 1, 223)]
        [InlineData(1, 0, 224, 2, 0)]
        public void LevelRisesWhenXpReachesLevelTimes124Plus100(int level, int xp, int added, int newLevel, int newXp)
        {
            // The threshold at level 1 is 1 × 124 + 100 = 224, so adding 223 stays at level 1 with
            // 223, and adding 224 gives level 2 with 0.
            PlayerPrefs.SetInt("GameLevel", level);
            PlayerPrefs.SetInt("GameXP", xp);
            Menu();
            XPs xps = MainMenuController.Instance._XPs;
            xps.UpdateXps(added);
            Host.RunSeconds(2f);

            Assert.Equal(newLevel, PlayerPrefs.GetInt("GameLevel"));
            Assert.Equal(newXp, PlayerPrefs.GetInt("GameXP"));
            Assert.Equal(newXp.ToString("00"), Shown(xps, "count"));
            // The filler is XP over the current threshold: 223 / 224 ≈ 0.996 in the first row and
            // 0 / 348 in the second.
            Assert.Equal(newXp / (newLevel * 124f + 100f), xps.Get<Image>("progressFiller").fillAmount, 3);
        }

        [Fact]
        public void MissionXpAddsToTheXpTheMenuSaved()
        {
            Menu();
            MainMenuController.Instance._XPs.UpdateXps(100);
            Host.RunSeconds(2f);
            // Setting Xp to 50 after the menu saved 100 gives 150, so the setter adds to the
            // stored XP rather than replacing it.
            Generic.Instance.Xp = 50;
            Assert.Equal(150, PlayerPrefs.GetInt("GameXP"));

            SceneManager.LoadScene("MainMenu");
            Host.RunSeconds(2f);
            Assert.Equal("150", Shown(MainMenuController.Instance._XPs, "count"));
            // 150 + 74 = 224 reaches the level 1 threshold, so GameXP drops to 0 and the next
            // mission XP starts from there.
            MainMenuController.Instance._XPs.UpdateXps(74);
            Host.RunSeconds(2f);
            Assert.Equal(0, PlayerPrefs.GetInt("GameXP"));
            Generic.Instance.Xp = 30;
            Assert.Equal(30, PlayerPrefs.GetInt("GameXP"));
        }

        #endregion

        #region Store

        [Fact]
        public void StoreListsWeaponsAndBuysOneWithCash()
        {
            // With 2000 cash the AR at 500 is bought: the cash drops to 1500, the AR key becomes
            // 1, both cash labels update and the buy button gives way to the selected text.
            PlayerPrefs.SetInt("GameCash", 2000);
            Menu();
            ItemGroupHandler group = Store();
            Assert.Equal(new[] { "Knife", "Pistol", "AR", "AWP", "Grenade" }, group.Items.Select(i => i.name));

            Select(group, "AR");
            Assert.Equal("AR 500", Shown(group, "nameText") + " " + Shown(group, "cashPrice"));
            Assert.True(InventoryStore.Instance.itemModels.transform.Find("AR Model").gameObject.activeSelf);
            Assert.Equal(4, group.GetComponentsInChildren<InventoryUpgrade>().Length);

            group.buyViaCash.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(new[] { 1500, 1 }, new[] { PlayerPrefs.GetInt("GameCash"), PlayerPrefs.GetInt("AR") });
            Assert.Equal("1500 1500", Shown(MainMenuController.Instance, "dollarsText") + " " + Shown(InventoryStore.Instance, "cashText"));
            Assert.True(group.selectedText.activeSelf && !group.buyViaCash.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void StoreGrantsNothingWithoutCashOrPayment()
        {
            // A fresh install has 100 cash, which is short of the AR's 500, so the no-cash panel
            // opens and the item models stay hidden.
            Menu();
            ItemGroupHandler group = Store();
            Select(group, "AR");
            group.buyViaCash.GetComponent<Button>().onClick.Invoke();
            Assert.True(InventoryStore.Instance.noCashPanel.activeSelf);
            Assert.False(InventoryStore.Instance.itemModels.gameObject.activeSelf);

            Select(group, "AWP");
            // An unpaid in-app answer must grant neither item, leave the cash at 100 and keep the
            // in-app button showing.
            group.buyViaInApp.GetComponent<Button>().onClick.Invoke();
            Assert.Contains("Billing: awp not paid", Host.Log);
            Assert.False(PlayerPrefs.HasKey("AR") || PlayerPrefs.HasKey("AWP"));
            Assert.Equal(100, Generic.Instance.Cash);
            Assert.True(group.buyViaInApp.activeSelf);
        }

        [Fact]
        public void StoreTopsUpAConsumableForCash()
        {
            PlayerPrefs.SetInt("GameCash", 300);
            Menu();
            ItemGroupHandler group = Store();
            Select(group, "Grenade");
            Assert.Equal("00", Shown(group, "amounText"));

            // One tap costs 100 (300 → 200) and adds two grenades, "00" to "02".
            group.Get<Button>("addItemButton").onClick.Invoke();
            Assert.Equal("02", Shown(group, "amounText"));
            Assert.Equal(200, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal("200", Shown(InventoryStore.Instance, "cashText"));
        }

        [Fact]
        public void UpgradesCostMoreEachLevelAndSurviveARestart()
        {
            PlayerPrefs.SetInt("GameCash", 1000);
            Menu();
            ItemGroupHandler group = Store();
            Select(group, "AR");
            InventoryUpgrade row = group.GetComponentsInChildren<InventoryUpgrade>()[0];
            string Row() => Shown(row, "typeText") + " " + Shown(row, "levelText") + " " + Shown(row, "valueText") + " " + Shown(row, "priceText");
            // The first ClipSize row starts at level 00, value 30 and price 100.
            Assert.Equal("ClipSize 00 30 100", Row());

            // Two upgrades cost 100 then 200, 1000 − 300 = 700, and leave the next price at 300
            // and the value at 60; ARClipSize stores the level, 2.
            row.upgradeButton.onClick.Invoke();
            row.upgradeButton.onClick.Invoke();
            Assert.Equal("ClipSize 02 60 300", Row());
            Assert.Equal(700, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal(2, PlayerPrefs.GetInt("ARClipSize"));

            // After Restart the row and the new ivDetail must still show level 2 and value 60.
            Restart();
            group = Store();
            Select(group, "AR");
            row = group.GetComponentsInChildren<InventoryUpgrade>()[0];
            Assert.Equal("ClipSize 02 60 300", Row());
            Assert.Equal(60f, Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AR).getUpgardeValue(InventoryUpgradeType.ClipSize));
        }

        #endregion

        #region Daily loot

        /// <summary>
        /// The key changes with the day of the year; the tests take 1 as today's free loot taken
        /// and 0 as not taken.
        /// </summary>
        private static readonly string Today = "Loots_" + DateTime.Now.DayOfYear;

        /// <summary>A loot screen of three days on the menu: Grenade and Health, then Bomb, then DefuseKit.</summary>
        private static LootsStore Loots()
        {
            LootsStore store = null;
            Host.Build(() =>
            {
                store = Make<LootsStore>("Loots", MainMenuController.Instance.transform);
                store.Add<Animator>();
                LootsItem card = Make<LootsItem>("Card").Fill();
                card.Add<Button>();
                card.Add<Animator>();
                Host.MakePrefab(card.gameObject);
                store.Set("itemPrefab", card).Fill();
                store.Get<GameObject>("lootsBox").AddComponent<Animator>();
                // Two end points are added under the store.
                for (int i = 0; i < 2; i++) store.Get<List<GameObject>>("endPoint").Add(Make("End " + i, store.transform));
                // The loots member's type is not named here, so it is handled as object through
                // Get and Set, given the card as its main-item prefab and the SKU "loots".
                object loots = store.Get<object>("loots").Set("mainItemPrefab", card).Set("SKU", "loots");
                var days = loots.Get<IList>("days");
                var types = new[] { new[] { InventoryType.Grenade, InventoryType.Health }, new[] { InventoryType.Bomb }, new[] { InventoryType.DefuseKit } };
                for (int i = 0; i < types.Length; i++)
                {
                    // The day type is taken from the days list's generic argument and created by
                    // reflection; NO is 1-based.
                    object day = Activator.CreateInstance(days.GetType().GetGenericArguments()[0]);
                    days.Add(day.Set("Name", "Day " + (i + 1)).Set("NO", i + 1).Set("types", types[i].ToList()));
                }
            });
            return store;
        }

        private static Button LootButton(LootsStore store, string name) => store.Get<object>("loots").Get<Button>(name);

        private static List<LootsItem> DayTiles(LootsStore store) => store.Get<object>("loots").Get<List<LootsItem>>("mainItemsList");

        [Fact]
        public void TodaysLootOpensOnceIntoTheInventoryAndOtherDaysAreUnpaid()
        {
            Menu();
            LootsStore store = Loots();
            Host.Frame();
            Button open = LootButton(store, "OpenButton");
            Assert.True(open.gameObject.activeSelf);

            // Opening today's loot shows day 1's two cards; collecting adds them, 2 each, sets
            // today's key to 1, hides Open, shows the next-time hint and disables day 1's tile.
            open.onClick.Invoke();
            Host.RunSeconds(2.5f);
            Transform cards = store.Get<CanvasRenderer>("groupObject").transform;
            Assert.Equal(new[] { "Grenade", "Health" }, cards.Cast<Transform>().Select(c => c.name));
            store.Get<Button>("Collect").onClick.Invoke();
            Host.RunSeconds(2f);
            Assert.Equal(2f, Generic.Instance.ivDetail.getCurrentDetail(InventoryType.Grenade).amount);
            Assert.Equal(2f, Generic.Instance.ivDetail.getCurrentDetail(InventoryType.Health).amount);
            Assert.Equal(1, PlayerPrefs.GetInt(Today));
            Assert.False(open.gameObject.activeSelf);
            Assert.True(store.Get<Text>("NextTimeHint").gameObject.activeSelf);
            Assert.False(DayTiles(store)[0].GetComponent<Button>().interactable);

            // Buying day 2 without payment is logged as unpaid and leaves Bomb at 1.
            DayTiles(store)[1].GetComponent<Button>().onClick.Invoke();
            LootButton(store, "BuyButton").onClick.Invoke();
            Host.RunSeconds(2.5f);
            Assert.Contains("Billing: loots not paid", Host.Log);
            Assert.Equal(1f, Generic.Instance.ivDetail.getCurrentDetail(InventoryType.Bomb).amount);
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(-1, false, false, 0)]
        [InlineData(1, false, false, 2)]
        [InlineData(1, true, true, 2)]
        [InlineData(2, true, true, 3)]
        [InlineData(2, false, false, 0)]
        public void LootDayAdvancesOncePerDayAndStartsAgainAfterTheLast(int savedDay, bool takenToday, bool hint, int collected)
        {
            // A saved day of −1 leaves LootsDay unset. The rows expect: none saved, 0 collected;
            // day 1, 2 collected whether taken today or not; day 2 taken today, 3; day 2 not
            // taken, 0, the start of a new round.
            if (savedDay >= 0) PlayerPrefs.SetInt("LootsDay", savedDay);
            if (takenToday) PlayerPrefs.SetInt(Today, 1);
            Menu();
            LootsStore store = Loots();
            Host.Frame();

            Assert.Equal(hint, store.Get<Text>("NextTimeHint").gameObject.activeSelf);
            Assert.Equal(collected, DayTiles(store).Count(t => !t.GetComponent<Button>().interactable));
        }

        [Fact]
        public void BuyingAnotherDaysLootKeepsTodaysFreeLoot()
        {
            Menu();
            LootsStore store = Loots();
            Host.Frame();
            // Buying day 3 with a paid answer shows and grants DefuseKit (2), while today's key
            // stays 0 and Open stays showing.
            DayTiles(store)[2].GetComponent<Button>().onClick.Invoke();
            PayNext("loots");
            LootButton(store, "BuyButton").onClick.Invoke();
            Host.RunSeconds(2.5f);
            Assert.Equal("DefuseKit", store.Get<CanvasRenderer>("groupObject").transform.GetChild(0).name);
            store.Get<Button>("Collect").onClick.Invoke();
            Host.RunSeconds(2f);

            Assert.Equal(2f, Generic.Instance.ivDetail.getCurrentDetail(InventoryType.DefuseKit).amount);
            Assert.Equal(0, PlayerPrefs.GetInt(Today));
            Assert.True(LootButton(store, "OpenButton").gameObject.activeSelf);
        }

        [Fact]
        public void LootTimerShowsTheTimeLeftUntilTomorrow()
        {
            PlayerPrefs.SetInt("LootsDay", 0);
            PlayerPrefs.SetInt(Today, 1);
            Menu();
            LootsStore store = Loots();
            Host.Frame();

            // The timer reads "h : m : s" and must match the time to midnight within two seconds
            // either way.
            int[] hms = store.Get<Text>("timer").text.Split(" : ").Select(int.Parse).ToArray();
            TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
            Assert.InRange((left - new TimeSpan(hms[0], hms[1], hms[2])).TotalSeconds, -2, 2);
        }

        [Fact]
        public void LootHintsShowEveryItemOfASmallCatalogue()
        {
            Menu();
            // Only the first three catalogue items are kept.
            Generic.Instance.ivDetail.ivList.RemoveRange(3, Generic.Instance.ivDetail.ivList.Count - 3);
            LootsStore store = Loots();
            // The frame runs on another thread with a 5 s limit, so a loop that never ends fails
            // the test instead of hanging it.
            Assert.True(Task.Run(Host.Frame).Wait(5000), "the hint loop never ends");
            Transform hints = store.Get<object>("loots").Get<CanvasRenderer>("hintGroup").transform;
            Assert.Equal(3, hints.Cast<Transform>().Count(h => h.gameObject.activeSelf));
        }

        #endregion

        #region Discount offer

        private static DiscountOffer Discounts(params InventoryType[] extra)
        {
            // Each extra type is marked as on offer with the SKU "<type>_off".
            foreach (InventoryType type in extra)
            {
                Details item = Generic.Instance.ivDetail.getCurrentDetail(type);
                item.hasDiscountOffer = true;
                item.discountSKU = type + "_off";
            }
            DiscountOffer offer = null;
            Host.Build(() =>
            {
                DiscountItem tile = Make<DiscountItem>("DiscountTile").Fill();
                tile.Add<RectTransform>();
                Host.MakePrefab(tile.gameObject);
                offer = Make<DiscountOffer>("Discounts", MainMenuController.Instance.transform).Set("discountItemPrefab", tile).Fill();
            });
            Host.Frame();
            return offer;
        }

        [Fact]
        public void DiscountOfferListsUnpurchasedItemsAndDropsABoughtOne()
        {
            Menu();
            DiscountOffer offer = Discounts(InventoryType.AR, InventoryType.Knife);
            List<DiscountItem> items = offer.Get<List<DiscountItem>>("itemsList");
            // AR and Knife are marked, yet the list holds AR and AWP, whose own awp_off SKU is in
            // gameSKU; only one tile is shown at a time.
            Assert.Equal(new[] { "AR", "AWP" }, items.Select(i => i.myDetail.name));
            Assert.Contains("awp_off", Generic.Instance.gameData.gameSKU);
            Assert.Single(items, i => i.gameObject.activeSelf);

            DiscountItem awp = items[1];
            // An unpaid answer keeps both tiles; after PayNext the second click removes AWP, hides
            // its tile and saves AWP as 1.
            awp.Get<Button>("buyButton").onClick.Invoke();
            Assert.Equal(2, items.Count);
            PayNext("awp_off");
            awp.Get<Button>("buyButton").onClick.Invoke();

            Assert.Equal(new[] { "AR" }, items.Select(i => i.myDetail.name));
            Assert.False(awp.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("AWP"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DiscountBannerKeepsItsTenSecondPaceAfterAPurchase()
        {
            Menu();
            DiscountOffer offer = Discounts(InventoryType.AR, InventoryType.Grenade);
            List<DiscountItem> items = offer.Get<List<DiscountItem>>("itemsList");
            Host.RunSeconds(5f);
            PayNext("Grenade_off");
            items.Find(i => i.myDetail.type == InventoryType.Grenade).Get<Button>("buyButton").onClick.Invoke();

            // A slide is counted when the shown tile's x crosses below −100; after a purchase at 5
            // s the test expects two such crossings in 750 frames.
            int slides = 0;
            float last = 0f;
            for (int frame = 0; frame < 750; frame++)
            {
                Host.Frame();
                float x = ((RectTransform)items.Find(i => i.gameObject.activeSelf).transform).anchoredPosition.x;
                if (x < -100f && last >= -100f) slides++;
                last = x;
            }
            Assert.Equal(2, slides);
        }

        #endregion

        #region Cross-promotion

        /// <summary>Writes a feed of two games with their icons and screenshots; returns its file:// URL.</summary>
        private static string Feed()
        {
            // Each game gets a 32 file for its icon and a 64 file for its screenshot, later
            // checked as texture widths 32 and 64, plus a store link and a rating of 4.5.
            string dir = Directory.CreateTempSubdirectory("feed").FullName;
            string Url(string file) => new Uri(Path.Combine(dir, file)).AbsoluteUri;
            string games = "";
            for (int i = 0; i < 2; i++)
            {
                foreach (int size in new[] { 32, 64 })
                {
                    // a PNG's signature and IHDR chunk, which give its size
                    File.WriteAllBytes(Path.Combine(dir, size + "_" + i + ".png"), new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)size, 0, 0, 0, 32, 8, 6, 0, 0, 0 });
                }
                games += "<Game><GameName>Game " + i + "</GameName><GameIcon>" + Url("32_" + i + ".png") + "</GameIcon><GameScreenshot>" + Url("64_" + i + ".png")
                    + "</GameScreenshot><PlayStoreLink>https://store.example/game" + i + "</PlayStoreLink><GameRatting>4.5</GameRatting></Game>";
            }
            File.WriteAllText(Path.Combine(dir, "feed.xml"), "<MoreGames><Android><AccountName>Studio</AccountName>" + games + "</Android></MoreGames>");
            return Url("feed.xml");
        }

        private static MoreGameData LoadFeed(string url, Func<MoreGameData, bool> done)
        {
            MoreGameData data = null;
            Host.Build(() => data = Make<MoreGameData>("MoreGameData").Fill().Set("URL", url));
            // The loop pumps up to 500 frames, sleeping 5 ms after each so the load has time to
            // finish, and returns the data even if done never becomes true.
            for (int i = 0; i < 500 && !done(data); i++)
            {
                Host.Frame();
                Thread.Sleep(5);
            }
            return data;
        }

        private static MoreGames_MainMenu PromoTiles()
        {
            MoreGames_MainMenu promo = null;
            Host.Build(() =>
            {
                MoreGamesList tile = Make<MoreGamesList>("PromoTile").Fill();
                tile.Add<RectTransform>();
                Host.MakePrefab(tile.gameObject);
                promo = Make<MoreGames_MainMenu>("MoreGames", MainMenuController.Instance.transform).Set("itemPrefab", tile).Fill();
            });
            Host.RunFrames(2);
            return promo;
        }

        [Fact]
        public void CrossPromotionShowsTheFeedsGamesAndOpensTheirLinks()
        {
            Menu();
            // The wait lasts until both screenshots and every icon have loaded.
            MoreGameData data = LoadFeed(Feed(), d => d.ScreenShots_Saved.Length == 2 && d.ScreenShots_Saved.All(t => t) && d.Icons.All(t => t));
            MoreGames_MainMenu promo = PromoTiles();
            Assert.Equal(new[] { "Game 0", "Game 1" }, promo.gamesList.Select(g => g.name));
            MoreGamesList shown = Assert.Single(promo.gamesList, g => g.gameObject.activeSelf);
            Assert.Equal(shown.name, shown.Get<Text>("title").text);
            Assert.Equal(32, shown.Get<Image>("icon").sprite.texture.width);
            shown.OnButtonClick();
            // The link is picked by the last character of the shown game's name, so "Game 1" opens
            // game1.
            Assert.Equal("Application.OpenURL: https://store.example/game" + shown.name[^1], Host.Log.Last());

            MoreGames_Loading panel = null;
            GetData thumbnails = null;
            Texture2D[] shots = (Texture2D[])data.ScreenShots_Saved.Clone();
            // For five frames the panel must cope with screenshots that are still null, without an
            // exception.
            Array.Clear(data.ScreenShots_Saved); // the screenshots are still on their way
            Host.Build(() => panel = Make<MoreGames_Loading>("MoreGamesPanel").Fill());
            Host.RunFrames(5);
            Assert.Empty(Host.Exceptions);
            shots.CopyTo(data.ScreenShots_Saved, 0);
            Host.Build(() =>
            {
                thumbnails = Make<GetData>("Thumbnails");
                thumbnails.LevelThumbnails = new List<Button>();
                for (int i = 0; i < 2; i++) thumbnails.LevelThumbnails.Add(Make<Button>("Thumb " + i, thumbnails.transform).Add<Image>().GetComponent<Button>());
            });
            Host.RunFrames(5);
            string game = panel.Get<Text>("title").text;
            Assert.Equal("Studio", panel.Get<Text>("account").text);
            Assert.Equal(64, panel.Get<Image>("splash").overrideSprite.texture.width);
            // The rating 4.5 fills the stars to 4.5 / 5 = 0.9.
            Assert.Equal(0.9f, panel.Get<Image>("stars").fillAmount, 3);
            panel.Get<Button>("download").onClick.Invoke();
            Assert.Equal("Application.OpenURL: https://store.example/game" + game[^1], Host.Log.Last());

            // Thumbnail 1 shows game 1's 64-wide screenshot, and clicking it opens game 1's link.
            Assert.Equal(64, thumbnails.LevelThumbnails[1].image.overrideSprite.texture.width);
            thumbnails.OnBtnClick(1);
            Assert.Equal("Application.OpenURL: https://store.example/game1", Host.Log.Last());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AFeedThatFailsToLoadLeavesTheMenuWorking()
        {
            Menu();
            string missing = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")).AbsoluteUri;
            // A missing file must raise one XmlException, build no promo tiles and still let
            // mission 1 load Gameplay.
            LoadFeed(missing, d => Host.Exceptions.Count > 0);
            MoreGames_MainMenu promo = PromoTiles();

            Assert.IsType<XmlException>(Assert.Single(Host.Exceptions));
            Assert.Empty(promo.GetComponentsInChildren<MoreGamesList>(true));
            GameObject.Find("Mission 1").GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(2);
            Assert.Equal("Gameplay", Host.ActiveScene);
        }

        #endregion

        #region Level buttons, loading bar, auto-scrolling

        [Fact]
        public void LevelButtonsShowClearedCurrentAndLockedLevels()
        {
            PlayerPrefs.SetInt("UnlockedMission", 2);
            var buttons = new List<LevelBtnController>();
            Host.Build(() =>
            {
                for (int no = 1; no <= 3; no++)
                {
                    LevelBtnController level = Make<LevelBtnController>("Level " + no).Fill();
                    level.Add<Button>();
                    level.levelNumber = no;
                    buttons.Add(level);
                }
            });

            // The state reads completed, selected, locked, interactable: level 1 is cleared, level
            // 2 is current, level 3 is locked, and currentLevelNumber becomes 2.
            string State(LevelBtnController b) => $"{b.completed.activeSelf} {b.selectedCircle.activeSelf} {b.lockImage.activeSelf} {b.GetComponent<Button>().interactable}";
            Assert.Equal("True False False True", State(buttons[0]));
            Assert.Equal("False True False True", State(buttons[1]));
            Assert.Equal("False False True False", State(buttons[2]));
            Assert.Equal(2, Globals.currentLevelNumber);
        }

        [Fact]
        public void ContinueLoadsTheNextSceneWhileTheBarFills()
        {
            Scenes.Register();
            LoadingBar bar = null;
            Host.Build(() => bar = Make<LoadingBar>("Loading").Fill().Set("SceneName", "MainMenu"));
            bar.ContinueBtnPressed();
            Assert.False(bar.ContinueBtn.activeSelf);
            Assert.True(bar.ProgressBarPanel.activeSelf);

            var fills = new List<float>();
            // A destroyed Unity object tests false, so the loop stops once the bar is gone and
            // records only fills read while it exists.
            for (int i = 0; i < 30 && bar; i++)
            {
                Host.Frame();
                if (bar) fills.Add(bar.loadingSlider.fillAmount);
            }
            Assert.Equal("MainMenu", Host.ActiveScene);
            // At least one fill between 0 and 1 shows the bar moved while MainMenu loaded.
            Assert.Contains(fills, f => f > 0f && f < 1f);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AutoScrollingStepsToTheLastPanelAndBack()
        {
            var scrolls = new List<AutoScrolling>();
            Host.Build(() =>
            {
                foreach (int count in new[] { 5, 3 })
                {
                    AutoScrolling scroll = Make<AutoScrolling>("Slides " + count);
                    scroll.ScrollBar = Make<Scrollbar>("Bar", scroll.transform);
                    scroll.count = count;
                    scroll.slideDelay = 2f;
                    scroll.IsAutoScroll = true;
                    scrolls.Add(scroll);
                }
            });

            var seen = new List<float>();
            foreach (float until in new[] { 5.9f, 9.9f, 15.9f, 19.9f })
            {
                // Running until − Time.time keeps each sample at the same absolute time, whatever
                // the earlier steps took.
                Host.RunSeconds(until - Time.time);
                // Each sample adds the five-panel value and then the three-panel value, so the
                // expected array interleaves the two sequences.
                seen.AddRange(scrolls.Select(s => (float)Math.Round(s.ScrollBar.value, 2)));
            }
            // five panels: 0.5, 1, 0.5, 0; three panels: 1, 0.5, 0.5, 1
            Assert.Equal(new[] { 0.5f, 1f, 1f, 0.5f, 0.5f, 0.5f, 0f, 1f }, seen);
        }

        #endregion
    }
}

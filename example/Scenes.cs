// The host's part of the game's two scenes, "MainMenu" and "Gameplay": the objects each scene holds,
// with their inspector fields, and the persistent Generic object with its GameData and InventoryDetail
// assets. Everything the scenes then do is the game's own code.
using System.Collections.Generic;
using Belderix;
using Belderix.BattleRoyal;
using Belderix.Enum;
using Belderix.Inventory;
using Belderix.Missions;
using Belderix.SkyDiver;
using Belderix.Store;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    public static class Scenes
    {
        public const int Missions = 3;

        /// <summary>The game type the Generic object starts with (the menu sets career mode itself).</summary>
        public static GameType StartType = GameType.Mission;

        public static void Register()
        {
            Host.RegisterScene("MainMenu", () => { MakeGeneric(); MainMenu(); });
            Host.RegisterScene("Gameplay", () => { MakeGeneric(); Gameplay(); });
        }

        #region Generic and assets

        public static void MakeGeneric()
        {
            if (Generic.Instance) return;
            var generic = Make<Generic>("Generic");
            generic.gameData = Host.CreateAsset<GameData>(data =>
            {
                data.Fill();
                data.gameType = StartType;
                data.detail.totalMissions = Missions;
                data.detail.selectedMission = Mission(1);
                data.playerInfo = new CharacterDB.Info { name = "Player" };
                data.gameStats = new List<Belderix.Statistics.StatsData>();
                foreach (Belderix.Statistics.Type type in System.Enum.GetValues(typeof(Belderix.Statistics.Type)))
                {
                    data.gameStats.Add(new Belderix.Statistics.StatsData { type = type });
                }
            });
            generic.ivDetail = Host.CreateAsset<InventoryDetail>(iv => iv.ivList = new List<Details>
            {
                Item(InventoryType.Knife, InventoryGroup.Weapon, 0, isDefault: true),
                Item(InventoryType.Pistol, InventoryGroup.Weapon, 0, isDefault: true),
                Item(InventoryType.AR, InventoryGroup.Weapon, 500),
                Item(InventoryType.AWP, InventoryGroup.Weapon, 1500, sku: "awp", discount: true),
                Item(InventoryType.Grenade, InventoryGroup.Gift, 100, amount: 2),
                Item(InventoryType.Bomb, InventoryGroup.Gift, 200, amount: 1),
                Item(InventoryType.DefuseKit, InventoryGroup.Gift, 200, amount: 1),
                Item(InventoryType.Health, InventoryGroup.Gift, 150, amount: 1, sku: "health_pack"),
                Item(InventoryType.Drinks, InventoryGroup.Gift, 50, amount: 1),
                Item(InventoryType.LockKey, InventoryGroup.Gift, 100),
            });
        }

        public static MissionDetail.Mission Mission(int no) => new MissionDetail.Mission { No = no, Title = "Mission " + no, Cash = 500 * no, Xp = 100 * no };

        private static Details Item(InventoryType type, InventoryGroup group, int cash, float amount = 0, bool isDefault = false, string sku = "", bool discount = false)
        {
            var upgrades = new List<Details.Upgrade>();
            if (group == InventoryGroup.Weapon)
            {
                foreach (InventoryUpgradeType ug in new[] { InventoryUpgradeType.ClipSize, InventoryUpgradeType.FireRate, InventoryUpgradeType.Damage, InventoryUpgradeType.Range })
                {
                    upgrades.Add(new Details.Upgrade { type = ug, StartValue = 10, InitialPrice = 100 });
                }
            }
            return new Details
            {
                name = type.ToString(), type = type, uiGroup = group, priceInCash = cash, priceInDollar = 0.99f, amount = amount,
                pickAmount = amount > 0 ? amount : 1, IsDefault = isDefault, inappSKU = sku, discountSKU = discount ? sku + "_off" : "",
                hasDiscountOffer = discount, amountTitle = "Amount", weaponShortDetails = type + " details", upgradeList = upgrades,
                ivSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f),
            };
        }

        #endregion

        #region MainMenu

        private static void MainMenu()
        {
            Make<Camera>("Main Camera").tag = "MainCamera";
            var canvas = Make<MainMenuController>("MainMenu");
            canvas.Add<MissionSelection>();
            canvas.Set("topBar", Make("TopBar", canvas.transform)).Fill();
            Make<XPs>("XPs", canvas.transform).Fill().Set("updateAnimObj", Make("XpAnim", canvas.transform));
            var tiles = Make("Missions", canvas.transform);
            for (int no = 1; no <= Missions; no++)
            {
                var tile = Make<MissionDetail>("Mission " + no, tiles.transform, false);
                tile.Add<Image>();
                tile.Add<Button>().onClick.AddListener(tile.OnMissionClick);
                tile.mission = Mission(no);
                tile.Fill();
                tile.Get<GameObject>("missionStatus").AddComponent<Text>().gameObject.SetActive(true);
                tile.gameObject.SetActive(true);
            }
            var store = Make<InventoryStore>("Store", canvas.transform, false);
            store.Fill();
            var group = Make<ItemGroupHandler>("Weapons", store.transform, false);
            group.weaponGroup = WeaponGroup.None;
            group.ivStore = store;
            StoreItem tilePrefab = Make<StoreItem>("ItemPrefab").Fill();
            tilePrefab.Add<Button>();
            Host.MakePrefab(tilePrefab.gameObject);
            group.Set("ItemPrefab", tilePrefab).Fill();
            group.gameObject.SetActive(true);
        }

        #endregion

        #region Gameplay

        private static void Gameplay()
        {
            var gc = Make<GameController>("GameController", null, false);

            var rig = Make("CameraRig");
            var camera = Make<Camera>("Camera", rig.transform);
            camera.tag = "MainCamera";
            rig.AddComponent<CameraRig>().Fill();
            gc.mainCamera = rig;

            var player = Make("Player");
            player.tag = "Player";
            player.AddComponent<Animator>();
            var states = player.AddComponent<AnimStates>();
            states.CamRig = rig.GetComponent<CameraRig>();
            var weapons = new List<WeaponDetail>();
            foreach (InventoryType type in new[] { InventoryType.Knife, InventoryType.Pistol, InventoryType.AR })
            {
                var weapon = Make<WeaponDetail>(type.ToString(), player.transform, false);
                weapon.ivType = type;
                var info = weapon.Add<WeaponInfo>().Fill();
                info.Totalammo = info.AmmoLeft = 30;
                weapons.Add(weapon);
            }
            player.AddComponent<WeaponControl>().Set("weapons", weapons).Set("WeaponIndex", 1);
            player.AddComponent<Health>().Fill();
            player.AddComponent<GlobalVars>().Set("cam", rig).Set("Mcamera", camera);
            player.AddComponent<UIControl>().Fill();
            player.AddComponent<CoverSystemControl>().Fill();
            player.AddComponent<CollisionDetector>();
            player.GetComponent<Health>().alive = true;
            var input = player.AddComponent<InputControl>().Fill();
            Make<Text>("Count", input.Get<Button>("HealthPackButton").transform);
            gc.mainPlayer = player;

            var missions = new List<MissionHandler>();
            for (int no = 1; no <= Missions; no++)
            {
                var mission = Make<MissionHandler>("Mission " + no, null, false).Fill();
                mission.Set("totalEnemy", 5).Get<Transform>("playerStartTransform").position = new Vector3(10f * no, 0f, 5f);
                missions.Add(mission);
            }
            gc.Set("missions", missions);

            var battle = Make<BattleMission>("Battle 1", null, false).Fill();
            foreach (string list in new[] { "enemy", "backupList" })
            {
                for (int i = 0; i < 3; i++) Make(list + " " + i, battle.Get<GameObject>(list).transform, false);
            }
            gc.Set("battleMissions", new List<BattleMission> { battle });

            var ui = Make<GamePlayUI>("Canvas");
            var groups = new List<object>();
            var panels = new Dictionary<GamePlayUI.Type, CanvasRenderer>();
            foreach (GamePlayUI.Type type in System.Enum.GetValues(typeof(GamePlayUI.Type)))
            {
                panels[type] = Make<CanvasRenderer>(type + "UI", ui.transform, false);
            }
            foreach (var pair in panels)
            {
                var group = System.Activator.CreateInstance(ui.GetType().GetNestedType("UIGroup", System.Reflection.BindingFlags.NonPublic));
                group.Set("type", pair.Key).Set("activeList", new List<CanvasRenderer> { pair.Value });
                group.Set("deactiveList", new List<CanvasRenderer>(panels.Values).FindAll(p => p != pair.Value));
                groups.Add(group);
            }
            var uiList = (System.Collections.IList)System.Activator.CreateInstance(ui.GetType().GetField("_UIList",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType);
            foreach (object group in groups) uiList.Add(group);
            ui.Set("_UIList", uiList).Fill();
            panels[GamePlayUI.Type.MissionComplete].Add<Belderix.GamePlay.MissionCompleted>().Fill();
            panels[GamePlayUI.Type.MissionFail].Add<Belderix.GamePlay.MissionFailed>().Fill();
            panels[GamePlayUI.Type.GamePaused].Add<Belderix.GamePlay.Paused>().Fill();
            panels[GamePlayUI.Type.GameEnd].Add<GameEnd>().Fill();

            gc.db = Make<CharacterDB>("CharacterDB").Fill().Set("flags", new List<Sprite> { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f) });
            var lobby = Make<PlayerLobby>("Lobby").Fill();
            for (int i = 0; i < 5; i++) Make("Slot " + i, lobby.Get<Transform>("listOf"));
            var bot = Make("LobbyPlayer");
            Make<AIFlag>("Flag", bot.transform).Fill();
            gc.Set("playerLobby", lobby).Set("poolingPrefab", Host.MakePrefab(bot));
            var diveRoot = Make("SkyDive", null, false);
            var diver = Make<Belderix.SkyDiver.SkyDiver>("SkyDiver", diveRoot.transform);
            diver.Add<Animator>();
            Make("Model", diver.transform);
            var follow = new List<Transform>();
            for (int i = 0; i < 4; i++) follow.Add(Make("Follow " + i, diver.transform).transform);
            diver.cameraFollowTransform = follow;
            var autoCam = Make<UnityStandardAssets.Cameras.AutoCam>("AutoCam", diveRoot.transform);
            var diveUI = panels[GamePlayUI.Type.SkyDiver].Add<SkyDiverUI>().Fill();
            var inputs = diveUI.Get<SkyDiverUI.UIElements>("uiElements").inputControls;
            for (int i = 0; i < 3; i++) inputs.Add(Make("Input " + i, diveUI.transform, false));
            diver.uiController = diveUI;
            diver.Set("mainPlayer", player.transform).Set("mainCamera", rig.transform).Set("autoCam", autoCam).Fill();
            gc.skyDiver = diver;
            var joined = ui.Get<GameObject>("pvpJoinedPrefab");
            Make<Image>("Flag", joined.transform);
            Make<Text>("Name", joined.transform);

            Make<SoundController>("SoundController").Fill();
            Make<ScreenFader>("ScreenFader").Fill().Add<CanvasGroup>();
            Make<Belderix.Achievements.AchievementsManager>("Achievements");
            Make<InventorySystem>("InventorySystem").Fill();
            Make<Belderix.Inventory.InstantPurchase>("InstantPurchase", ui.transform, false).Fill();
            var step = new GameTutorial.Step { type = GameTutorial.StepType.Controls, panel = ui.Get<CanvasRenderer>("controlsDialog").gameObject };
            Make<GameTutorial>("Tutorial").Set("steps", new List<GameTutorial.Step> { step });
            Make<Ralnetia.OffScreenIndicator>("OffScreenIndicator");
            var hitMarks = camera.Add<ScreenIndicator>().Get<List<ScreenIndicator.Indicator>>("indicators");
            foreach (var mark in hitMarks) mark.screenImage = Make(mark.name + "Hit", ui.transform, false);
            Make<bl_MiniMap>("MiniMap");
            gc.Fill();
            gc.gameObject.SetActive(true);
        }

        #endregion
    }
}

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
                Item(InventoryType.Grenade, InventoryGroup.Weapon, 100, amount: 2),
                Item(InventoryType.Bomb, InventoryGroup.Gift, 200, amount: 1),
                Item(InventoryType.DefuseKit, InventoryGroup.Gift, 200, amount: 1),
                Item(InventoryType.Health, InventoryGroup.Gift, 150, amount: 1, sku: "health_pack"),
                Item(InventoryType.Drinks, InventoryGroup.Gift, 50, amount: 1),
                Item(InventoryType.LockKey, InventoryGroup.Gift, 100),
            });
        }

        /// <summary>The sound controller, with a blank placeholder clip for each sound it plays.</summary>
        private static void MakeSounds()
        {
            var sounds = new List<SoundController.Sound>();
            foreach (SoundController.SoundType type in System.Enum.GetValues(typeof(SoundController.SoundType)))
            {
                sounds.Add(new SoundController.Sound { type = type, clip = AudioClip.Create(type.ToString(), 1, 1, 44100, false) });
            }
            Make<SoundController>("SoundController").Set("sounds", sounds).Fill();
        }

        public static MissionDetail.Mission Mission(int no) => new MissionDetail.Mission { No = no, Title = "Mission " + no, Cash = 500 * no, Xp = 100 * no };

        private static Details Item(InventoryType type, InventoryGroup group, int cash, float amount = 0, bool isDefault = false, string sku = "", bool discount = false)
        {
            // A store item with an amount is a consumable that the store tops up; the others are guns.
            bool gun = group == InventoryGroup.Weapon && amount == 0;
            var upgrades = new List<Details.Upgrade>();
            if (gun)
            {
                // The guns' base stats: a 30-round clip, a round each 0.5 s, 25 damage, 100 units of range.
                var stats = new Dictionary<InventoryUpgradeType, float> { { InventoryUpgradeType.ClipSize, 30 }, { InventoryUpgradeType.FireRate, 50 }, { InventoryUpgradeType.Damage, 25 }, { InventoryUpgradeType.Range, 100 } };
                foreach (var ug in stats)
                {
                    upgrades.Add(new Details.Upgrade { type = ug.Key, Value = ug.Value, StartValue = 10, InitialPrice = 100 });
                }
            }
            return new Details
            {
                name = type.ToString(), type = type, uiGroup = group, priceInCash = cash, priceInDollar = 0.99f, amount = amount,
                pickAmount = amount > 0 ? amount : 1, IsDefault = isDefault, inappSKU = sku, discountSKU = discount ? sku + "_off" : "",
                hasDiscountOffer = discount, amountTitle = "Amount", weaponShortDetails = type + " details", upgradeList = upgrades,
                isReuse = gun, IsUpgrade = upgrades.Count > 0, isDirectApply = type == InventoryType.Drinks,
                ivSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f),
            };
        }

        #endregion

        #region MainMenu

        public static void MainMenu()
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
            group.buyViaCash = Make<Button>("BuyViaCash", group.transform).gameObject;
            group.buyViaInApp = Make<Button>("BuyViaInApp", group.transform).gameObject;
            group.Set("amountTitleText", Make<Text>("AmountTitle", Make("Amount", group.transform).transform));
            var upgradeRows = new List<InventoryUpgrade>();
            for (int i = 0; i < 4; i++) upgradeRows.Add(Make<InventoryUpgrade>("Upgrade " + i, group.transform).Fill());
            group.Set("ivUpgradeList", upgradeRows);
            store.itemModels.gameObject.SetActive(true);
            foreach (InventoryType type in new[] { InventoryType.Knife, InventoryType.Pistol, InventoryType.AR, InventoryType.AWP })
            {
                store.itemModels.models.Add(new ItemModels.Model { type = type, model = Make(type + " Model", store.itemModels.transform, false) });
            }
            MakeSounds();
            group.Set("ItemPrefab", tilePrefab).Fill();
            group.gameObject.SetActive(true);
        }

        #endregion

        #region Gameplay

        public static void Gameplay()
        {
            var gc = Make<GameController>("GameController", null, false);

            var rig = Make("CameraRig");
            var pivot = Make("pivot", rig.transform).transform;
            var camera = Make<Camera>("Camera", pivot);
            camera.tag = "MainCamera";
            gc.mainCamera = rig;

            var player = Make("Player");
            player.tag = "Player";
            rig.AddComponent<CameraRig>().Set("target", player.transform).Set("pivot", pivot);
            player.AddComponent<Animator>();
            var states = player.AddComponent<AnimStates>();
            states.CamRig = rig.GetComponent<CameraRig>();
            var weapons = new List<WeaponDetail>();
            foreach (InventoryType type in new[] { InventoryType.Knife, InventoryType.Pistol, InventoryType.AR })
            {
                var weapon = Make<WeaponDetail>(type.ToString(), player.transform, false);
                weapon.ivType = type;
                var gun = weapon.Add<WeaponInfo>().Fill();
                gun.megazine = 3;
                // The muzzle, ahead of the player's body collider.
                gun.bulletspawn.localPosition = new Vector3(0f, 0f, 0.5f);
                weapons.Add(weapon);
            }
            player.AddComponent<WeaponControl>().Set("weapons", weapons).Set("WeaponIndex", 1);
            player.AddComponent<Health>().Fill().alive = true;
            player.AddComponent<GlobalVars>().Set("cam", rig).Set("Mcamera", camera);
            player.AddComponent<UIControl>().Fill();
            player.AddComponent<CoverSystemControl>().Fill();
            player.AddComponent<LadderControl>();
            player.AddComponent<Limiter>().Fill();
            player.AddComponent<CollisionDetector>();
            var input = player.AddComponent<InputControl>().Fill();
            input.AssignInput = true;
            Make<Text>("Count", input.Get<Button>("HealthPackButton").transform);
            Make("On", input.sprintButton);
            foreach (string part in new[] { "Manual", "Auto" }) Make(part, input.autoFireButton.transform, false);
            Make<Text>("Mode", input.autoFireButton.transform);
            gc.mainPlayer = player;
            var body = player.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 1f, 0f);
            body.size = new Vector3(0.6f, 2f, 0.6f);
            player.AddComponent<Hitmark>().HealthScript = player.GetComponent<Health>();
            var indicators = player.AddComponent<ScreenIndicator>().Get<List<ScreenIndicator.Indicator>>("indicators");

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
            for (int i = 0; i < 3; i++)
            {
                battle.Get<GameObject>("enemy").transform.GetChild(i).position = new Vector3(10f * i - 10f, 0f, 20f);
                battle.Get<GameObject>("backupList").transform.GetChild(i).position = new Vector3(10f * i - 10f, 0f, -20f);
            }
            // The bot pool: one bot for each start slot and backup point, swapped in by the battle.
            for (int i = 0; i < 6; i++) Bot("Bot " + i, battle.Get<GameObject>("backupEnemies").transform);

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
            ui.Get<CanvasRenderer>("reloading").gameObject.SetActive(false);
            var action = ui.Get<Button>("genericButton");
            action.onClick.AddListener(ui.OnGenericButtonClick);
            action.gameObject.SetActive(false);
            Make<Button>("PauseButton", panels[GamePlayUI.Type.Player].transform).onClick.AddListener(ui.OnPausedButtonClick);
            indicators.ForEach(indicator => indicator.screenImage = Make(indicator.name + "Hit", ui.transform, false));
            panels[GamePlayUI.Type.MissionComplete].Add<Belderix.GamePlay.MissionCompleted>().Fill().Add<Image>();
            panels[GamePlayUI.Type.MissionFail].Add<Belderix.GamePlay.MissionFailed>().Fill();
            panels[GamePlayUI.Type.GamePaused].Add<Belderix.GamePlay.Paused>().Fill();
            var end = panels[GamePlayUI.Type.GameEnd].Add<GameEnd>().Fill();
            Make<Text>("Text", end.Continue.transform);
            var rows = end.Get<List<GameEndPlayer>>("players");
            for (int i = 0; i < 5; i++) rows.Add(Make<GameEndPlayer>("Row " + i, end.Get<GameObject>("endDetail").transform, false).Fill());
            rows.ForEach(row => row.Add<RectTransform>());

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
            // The jump height over the landing ground, which the diver's ground rays hit.
            diveRoot.transform.position = new Vector3(0f, 60.1f, 0f);
            var ground = Make<BoxCollider>("Ground");
            ground.size = new Vector3(1000f, 1f, 1000f);
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.gameObject.layer = 8;
            diver.hitLayer = 1 << 8;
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

            MakeSounds();
            Make<ScreenFader>("ScreenFader").Fill().Add<CanvasGroup>();
            Make<Belderix.Achievements.AchievementsManager>("Achievements");
            Make<InventorySystem>("InventorySystem").Fill();
            Make<Belderix.Inventory.InstantPurchase>("InstantPurchase", ui.transform).Fill().Get<Belderix.Inventory.InstantPurchaseItem>("instantItem").Add<Animator>();
            var step = new GameTutorial.Step { type = GameTutorial.StepType.Controls, panel = ui.Get<CanvasRenderer>("controlsDialog").gameObject };
            step.panel.SetActive(false);
            Make<GameTutorial>("Tutorial").Set("steps", new List<GameTutorial.Step> { step });
            Make<Ralnetia.OffScreenIndicator>("OffScreenIndicator");
            Make<bl_MiniMap>("MiniMap");
            gc.Fill();
            gc.rPurchase.Set("items", new List<RevivePurchase.Item> { new RevivePurchase.Item { title = "Revive x3", sku = "revive_3", defaultPrice = 0.99f, reward = 3 } });
            gc.gameObject.SetActive(true);
        }

        /// <summary>A battle-royale bot: its body (animator, collider, minimap icon, health bar) and its gun.</summary>
        private static void Bot(string name, Transform pool)
        {
            var bot = Make<Animator>(name, pool);
            bot.Add<BoxCollider>();
            bot.Add<bl_MiniMapItem>();
            bot.Add<AI>().Fill();
            var gun = Make<AIWeapon>("Gun", bot.transform);
            gun.GunUser = bot.gameObject;
            gun.BulletSpawner = Make("BulletSpawner", gun.transform).transform;
            gun.bulletspawn = Make("bulletspawn", gun.BulletSpawner).transform;
            gun.megazine = 3;
            gun.Damage = 2f;
            gun.MinSpray = 0.1f;
            gun.MaxSpray = 0.2f;
        }

        #endregion
    }
}

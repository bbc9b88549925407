using System.Collections.Generic;
using System.Reflection;
using Belderix;
using Belderix.Bomb;
using Belderix.Enum;
using Belderix.Inventory;
using Belderix.Mission;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CrossPlatformInput = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager;
using Xunit;
using static Example.SceneKit;

namespace Game.Tests
{
    /// <summary>Career mission objectives, each run from its trigger, button or Unity message to the mission's result.</summary>
    public class ObjectiveTests : GameTest
    {
        #region Helpers

        private static GameObject Player => GameController.Instance.mainPlayer;
        private static GamePlayUI UI => Object.FindObjectOfType<GamePlayUI>();
        private static Health PlayerHealth => Player.GetComponent<Health>();

        /// <summary>Loads career mission 1; extra adds objects to the scene before it wakes.</summary>
        private static void Load(System.Action extra = null)
        {
            Scenes.Register();
            MethodInfo gameplay = typeof(Scenes).GetMethod("Gameplay", BindingFlags.NonPublic | BindingFlags.Static);
            Host.RegisterScene("Gameplay", () =>
            {
                Scenes.MakeGeneric();
                gameplay.Invoke(null, null);
                extra?.Invoke();
            });
            SceneManager.LoadScene("Gameplay");
            Host.RunFrames(3);
        }

        private static T Build<T>(System.Func<T> make)
        {
            T made = default;
            Host.Build(() => made = make());
            return made;
        }

        /// <summary>An object on a trigger layer with a collider, as the scene places it.</summary>
        private static T Trigger<T>(string name, IgnoredLayer layer, Vector3 at = default) where T : Component
        {
            var t = Make<T>(name);
            t.gameObject.layer = (int)layer;
            t.transform.position = at;
            t.Add<BoxCollider>();
            return t;
        }

        private static void Enter(Component trigger, bool enter = true) =>
            Player.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", trigger.GetComponent<Collider>());

        private static bool Shown(GamePlayUI.Type panel) => GameObject.Find(panel + "UI") != null;

        private static string Message => UI.Get<Text>("msgTitle").text;

        private static int Achievement(Belderix.Achievements.Type type) => PlayerPrefs.GetInt("Achievement_" + type);

        private static Details Item(InventoryType type) => Generic.Instance.ivDetail.getCurrentDetail(type);

        /// <summary>The instant-purchase offer as the scene holds it: active, its pop-up with an animator.</summary>
        private static Text Offer()
        {
            var purchase = UI.transform.Find("InstantPurchase").GetComponent<InstantPurchase>();
            var item = purchase.Get<InstantPurchaseItem>("instantItem");
            Host.Build(() =>
            {
                if (!item.GetComponent<Animator>()) item.Add<Animator>();
                purchase.gameObject.SetActive(true);
            });
            Host.Frame();
            return item.Get<Text>("title");
        }

        #endregion

        #region Hostage

        private static HostageRescue Hostage(float rescueTime) => Build(() =>
        {
            var hostage = Trigger<HostageRescue>("Hostage", IgnoredLayer.ShadowTrigger, new Vector3(10f, 0f, 15f));
            hostage.Add<Animator>();
            hostage.Add<NavMeshAgent>();
            return hostage.Set("rescueTime", rescueTime);
        });

        [Theory]
        [InlineData(true, GamePlayUI.Type.MissionComplete)]
        [InlineData(false, GamePlayUI.Type.MissionFail)]
        public void HostageRescuedBeforeTheTimerRunsOutCompletesTheMission(bool rescue, GamePlayUI.Type result)
        {
            Load();
            HostageRescue hostage = Hostage(10f);
            Host.RunSeconds(4f);
            Assert.Equal("00 : 06", UI.Get<Text>("timerText").text);

            if (rescue) Enter(hostage);
            Host.RunSeconds(8f);

            Assert.True(Shown(result));
            Assert.Equal(rescue ? 1 : 0, Achievement(Belderix.Achievements.Type.RescueMission));
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Escaping target

        private static EnemyEscape Escape(out HelicopterRemoter helicopter, float wait = 2f)
        {
            HelicopterRemoter heli = null;
            var target = Build(() =>
            {
                var escape = Make<EnemyEscape>("Target");
                escape.transform.position = new Vector3(0f, 0f, 20f);
                escape.Add<ObjectHealth>();
                escape.Add<Animator>();
                escape.Add<NavMeshAgent>();
                var routes = new List<EnemyEscape.Route>();
                for (int i = 1; i <= 2; i++)
                {
                    routes.Add(new EnemyEscape.Route { target = Make("Route " + i).transform, time = wait, movementType = EnemyEscape.MovementType.Run });
                    routes[i - 1].target.position = new Vector3(0f, 0f, 20f + 4f * i);
                }
                heli = Make<HelicopterRemoter>("Helicopter").Set("flyPoint", Make("FlyPoint").transform);
                heli.transform.position = new Vector3(0f, 0f, 30f);
                heli.Get<Transform>("flyPoint").position = new Vector3(0f, 50f, 30f);
                return escape.Set("routes", routes).Set("_Canvas", Make("Canvas", escape.transform).transform)
                    .Set("distanceText", Make<Text>("Distance", escape.transform)).Set("helicopter", heli);
            });
            helicopter = heli;
            return target;
        }

        private static void Hit(Component target, float value) =>
            target.GetComponent<ObjectHealth>().TakeDamage(new CharacterDB.Damage { value = value, weapon = InventoryType.Bomb });

        [Fact]
        public void EscapingTargetIsInvulnerableUntilTheLastLegThenDiesAndCompletesTheMission()
        {
            Load();
            EnemyEscape target = Escape(out HelicopterRemoter helicopter);
            Host.RunSeconds(0.5f);
            Hit(target, 1000f);
            Host.RunSeconds(1f);
            Assert.False(Shown(GamePlayUI.Type.MissionComplete));

            Host.RunSeconds(3.5f);
            Hit(target, 1000f);
            Host.RunSeconds(5f);

            Assert.True(Shown(GamePlayUI.Type.MissionComplete));
            Assert.Null(helicopter.pilot);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void EscapingTargetBoardsTheHelicopterAndEscapesFailingTheMission()
        {
            Load();
            EnemyEscape target = Escape(out HelicopterRemoter helicopter);
            Host.RunSeconds(7f);
            Assert.Equal(helicopter.transform, target.transform.parent);
            Assert.Equal("Destroy Helicopter", Message);

            Host.RunSeconds(11f);

            Assert.True(Shown(GamePlayUI.Type.MissionFail));
            Assert.Equal(new Vector3(0f, 50f, 30f), helicopter.transform.position);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Bombs

        /// <summary>A mission enemy on layer 12 with its health, alive as the scene sets it.</summary>
        private static Health Guard(Vector3 at)
        {
            var enemy = Make<Health>("Guard");
            enemy.alive = true;
            enemy.Add<TDKAI_Brain>().Player = enemy.Add<Animator>().gameObject;
            enemy.Add<BoxCollider>();
            enemy.gameObject.layer = 12;
            enemy.transform.position = at;
            return enemy;
        }

        private static readonly AudioClip Beep = AudioClip.Create("Beep", 4410, 1, 44100, false);

        /// <summary>The bomb-planting rig of a bomb mission, with an enemy guard 2.5 units from the bomb spot.</summary>
        private static BombPlantingController Bombs(out Health guard) => Bombs(out guard, Player.transform.position);

        private static BombPlantingController Bombs(out Health guard, Vector3 bombAt)
        {
            Health enemy = null;
            var controller = Build(() =>
            {
                var bomb = Make<PlantedBombBehaviour>("BombPrefab").Set("hitRadius", 5f).Set("hitMask", (LayerMask)(1 << 12)).Fill();
                bomb.Set("beepSound", Beep).Set("fastBeepSound", Beep);
                Host.MakePrefab(bomb.gameObject);
                var rig = Make<BombPlantingController>("BombPlanting").Set("player", Player.transform)
                    .Set("playerCamera", GameController.Instance.mainCamera).Set("blastBombPrefab", bomb.gameObject).Fill();
                rig.Get<AnimationEventsReceiver>("eventsReceiver").Add<Animator>();
                enemy = Guard(bombAt + new Vector3(2.5f, 0f, 0f));
                return rig;
            });
            guard = enemy;
            return controller;
        }

        [Fact]
        public void PlantingTheBombAtThePointBlastsItAndCompletesTheMission()
        {
            Load();
            Item(InventoryType.Bomb).upgradeList.Add(new Details.Upgrade { type = InventoryUpgradeType.Time, Value = 20f });
            BombPlantingController rig = Bombs(out Health guard);
            var point = Build(() => Trigger<BombPlantingPoint>("PlantingPoint", IgnoredLayer.KeyTrigger, Player.transform.position));
            var indicators = Object.FindObjectOfType<Ralnetia.OffScreenIndicator>().indicators;
            Assert.Contains(indicators, i => i.target == point.transform);

            Enter(point);
            Host.RunSeconds(1f);
            Assert.True(Shown(GamePlayUI.Type.BombPlant));
            Assert.False(Player.activeSelf);

            rig.Get<BombPlantingUI>("ui").OnPlantingButtonClick(true);
            Host.RunSeconds(7f);

            Assert.True(Shown(GamePlayUI.Type.Player));
            Assert.True(Player.activeSelf);
            Assert.False(point.gameObject.activeSelf);
            Assert.Empty(indicators);
            Assert.Equal(0f, Item(InventoryType.Bomb).amount);
            Assert.Equal(1, Achievement(Belderix.Achievements.Type.BombPlant));
            Assert.False(Shown(GamePlayUI.Type.MissionComplete));

            Host.RunSeconds(18f);
            Assert.False(Shown(GamePlayUI.Type.MissionComplete));
            Host.RunSeconds(3f);

            Assert.True(Shown(GamePlayUI.Type.MissionComplete));
            Assert.Equal(100f - 5f * 50f / 2.5f, guard.health, 3);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void WithoutABombThePlantingPointOffersOneAndStaysForLater()
        {
            Load();
            Text offer = Offer();
            Item(InventoryType.Bomb).amount = 0f;
            Bombs(out _);
            var point = Build(() => Trigger<BombPlantingPoint>("PlantingPoint", IgnoredLayer.KeyTrigger, Player.transform.position));

            Enter(point);
            Host.Frame();
            Assert.Equal("Collect Bomb", offer.text);
            Enter(point, false);
            Host.RunSeconds(1f);

            Assert.True(point.gameObject.activeSelf);
            Assert.True(Player.activeSelf);
            Item(InventoryType.Bomb).amount = 1f;
            Enter(point);
            Host.RunSeconds(1f);
            Assert.True(Shown(GamePlayUI.Type.BombPlant));
            Assert.Empty(Host.Exceptions);
        }


        private static PlantedBombBehaviour EnemyBomb(out BombPlantingController rig, out Health guard)
        {
            Vector3 at = Player.transform.position + new Vector3(0f, 0f, 2f);
            rig = Bombs(out guard, at);
            return Build(() =>
            {
                var bomb = Trigger<PlantedBombBehaviour>("EnemyBomb", IgnoredLayer.KeyTrigger, at).Set("IsEnemyBomb", true)
                    .Set("bombExplosionTime", 30f).Set("hitRadius", 5f).Set("hitMask", (LayerMask)(1 << 12)).Fill();
                return bomb.Set("beepSound", Beep).Set("fastBeepSound", Beep);
            });
        }

        [Fact]
        public void HoldingDefuseWithAKitDefusesTheEnemyBombAndCompletesTheMission()
        {
            Load();
            PlantedBombBehaviour bomb = EnemyBomb(out BombPlantingController rig, out Health guard);
            Host.RunSeconds(1f);
            Enter(bomb);
            Assert.True(rig.Get<Button>("BombDefusingButton").gameObject.activeSelf);

            rig.OnDefuseButtonClick(true);
            Host.RunSeconds(11f);

            Assert.True(bomb.isDefuse);
            Assert.Equal("Bomb Has Been Defused..", rig.Get<ProgressUI>("BombDefuseProgress").Get<Text>("progressText").text);
            Assert.Equal(0f, Item(InventoryType.DefuseKit).amount);
            Assert.Equal(1, Achievement(Belderix.Achievements.Type.BombDefuse));
            Assert.True(Shown(GamePlayUI.Type.MissionComplete));
            Host.RunSeconds(20f);
            Assert.Equal(100f, guard.health);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void WithoutAKitDefuseOffersOneAndTheEnemyBombBlastsFailingTheMission()
        {
            Load();
            Text offer = Offer();
            Item(InventoryType.DefuseKit).amount = 0f;
            PlantedBombBehaviour bomb = EnemyBomb(out BombPlantingController rig, out Health guard);
            Host.RunSeconds(9.5f);
            Assert.Equal("00 : 20", UI.Get<Text>("timerText").text);
            Enter(bomb);
            rig.OnDefuseButtonClick(true);
            Host.Frame();
            Assert.Equal("Collect DefuseKit", offer.text);

            Host.RunSeconds(22f);

            Assert.False(bomb.gameObject.activeSelf);
            Assert.Equal(100f - 5f * 50f / 2.5f, guard.health, 3);
            Assert.True(Shown(GamePlayUI.Type.MissionFail));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ReleasingDefuseAndHoldingItAgainUsesOneKit()
        {
            Load();
            Item(InventoryType.DefuseKit).amount = 3f;
            PlantedBombBehaviour bomb = EnemyBomb(out BombPlantingController rig, out _);
            Enter(bomb);

            rig.OnDefuseButtonClick(true);
            Host.RunSeconds(4f);
            rig.OnDefuseButtonClick(false);
            Host.RunSeconds(4f);
            Assert.False(bomb.isDefuse);
            rig.OnDefuseButtonClick(true);
            Host.RunSeconds(9f);
            Assert.False(bomb.isDefuse);
            Host.RunSeconds(2f);

            Assert.True(bomb.isDefuse);
            Assert.Equal(2f, Item(InventoryType.DefuseKit).amount);
            Assert.Equal(1, Achievement(Belderix.Achievements.Type.BombDefuse));
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Door and waypoints

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LockedDoorOpensToItsAngleWithALockKeyElseAsksToFindOne(bool hasKey)
        {
            Load();
            Item(InventoryType.LockKey).amount = hasKey ? 1f : 0f;
            var door = Build(() => Trigger<KeySystem>("Door", IgnoredLayer.KeyTrigger)
                .Set("openRotationObj", Make("Hinge")).Set("openAngle", new Vector3(0f, 90f, 0f)));
            Host.Frame();
            var button = UI.Get<Button>("genericButton");

            Enter(door);
            if (hasKey)
            {
                Assert.True(button.gameObject.activeSelf);
                Assert.Same(Item(InventoryType.LockKey).ivSprite, UI.Get<Image>("iconImage").sprite);
            }
            UI.OnGenericButtonClick();
            Host.RunSeconds(1f);

            Assert.Equal(hasKey ? 90f : 0f, door.Get<GameObject>("openRotationObj").transform.localEulerAngles.y, 3);
            Assert.Equal(hasKey ? "" : "Find", Message);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ReachingEachWaypointShowsTheNextAndTheLastCompletesTheMission()
        {
            var points = new List<GameObject>();
            Load(() =>
            {
                for (int i = 1; i <= 2; i++)
                {
                    var point = Make<Belderix.Indicator>("Waypoint " + i, null, false).Set("IsDeActive", true);
                    point.Set("distanceText", Make<TextMesh>("Distance", point.transform));
                    point.transform.position = new Vector3(10f, 0f, 5f + 10f * i);
                    points.Add(point.gameObject);
                }
                GameController.Instance.Get<List<Belderix.Missions.MissionHandler>>("missions")[0].Set("points", points);
            });
            Assert.True(points[0].activeSelf);
            Assert.Equal("10 m", points[0].GetComponent<Belderix.Indicator>().Get<TextMesh>("distanceText").text);

            Player.transform.position = points[0].transform.position;
            Host.Frame();
            Assert.False(points[0].activeSelf);
            Assert.True(points[1].activeSelf);
            Player.transform.position = points[1].transform.position + new Vector3(0.5f, 0f, 0f);
            Host.RunSeconds(2f);

            Assert.False(points[1].activeSelf);
            Assert.True(Shown(GamePlayUI.Type.MissionComplete));
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Vehicle

        private static void LoadBattle(System.Action extra = null)
        {
            Scenes.StartType = GameType.BattleRoyal;
            try
            {
                Load(extra);
            }
            finally
            {
                Scenes.StartType = GameType.Mission;
            }
        }

        private static Rcc_VehicleControl Vehicles(out Rcc_DummyVehicle dummy)
        {
            Rcc_DummyVehicle parked = null;
            var control = Build(() =>
            {
                parked = Trigger<Rcc_DummyVehicle>("ParkedCar", IgnoredLayer.KeyTrigger, new Vector3(20f, 0f, 5f));
                parked.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                var rcc = Make<Rcc_VehicleControl>("VehicleControl").Fill();
                rcc.vehicle = Make<Rcc_Vehicle>("Car", null, false).gameObject;
                rcc.vehicle.AddComponent<BoxCollider>();
                return rcc;
            });
            dummy = parked;
            return control;
        }

        private static Belderix.BattleRoyal.AI Bot(Vector3 at) => Build(() =>
        {
            var bot = Make<Belderix.BattleRoyal.AI>("Bot").Fill();
            bot.Add<Animator>();
            bot.Add<BoxCollider>();
            bot.transform.position = at;
            return bot;
        });

        [Fact]
        public void DrivingTheParkedCarCarriesThePlayerTakesHisDamageAndDrivesOutWhereItStops()
        {
            Load();
            Rcc_VehicleControl rcc = Vehicles(out Rcc_DummyVehicle dummy);
            Belderix.BattleRoyal.AI bot = Bot(new Vector3(0f, 0f, 40f));
            Host.Frame();

            Enter(dummy);
            Assert.Same(rcc.doorIcon, UI.Get<Image>("iconImage").sprite);
            UI.OnGenericButtonClick();
            Host.RunSeconds(1.5f);

            Assert.True(Shown(GamePlayUI.Type.RCC));
            Assert.True(rcc.vehicle.activeSelf && rcc.vehicleCamera.activeSelf);
            Assert.False(dummy.gameObject.activeSelf || Player.activeSelf);
            Assert.Equal(new Vector3(20f, 0f, 5f), rcc.vehicle.transform.position);
            rcc.vehicle.transform.position += new Vector3(0f, 0f, 30f);
            rcc.vehicle.GetComponent<Rcc_Vehicle>().TakeDamage(new CharacterDB.Damage { value = 20f, enemy = bot, weapon = InventoryType.AR });
            Assert.Equal(280f, PlayerHealth.health);

            rcc.OnDriveOut();
            Host.RunSeconds(1.5f);

            Assert.True(Shown(GamePlayUI.Type.Player));
            Assert.True(Player.activeSelf && dummy.gameObject.activeSelf);
            Assert.False(rcc.vehicle.activeSelf);
            Assert.Null(Player.transform.parent);
            Assert.Equal(new Vector3(20f, 0f, 35f), dummy.transform.position);
            Assert.Equal(35f, Player.transform.position.z, 3);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RammingABotWithTheCarKillsItForThePlayer()
        {
            LoadBattle();
            Rcc_VehicleControl rcc = Vehicles(out _);
            Belderix.BattleRoyal.AI bot = Bot(new Vector3(0f, 0f, 40f));
            Host.Build(() => rcc.vehicle.SetActive(true));
            Host.Frame();

            rcc.vehicle.SendMessage("OnCollisionEnter", new Collision(bot.GetComponent<Collider>()));

            Assert.True(bot.GetComponent<Animator>().GetBool("Dead"));
            Assert.Equal(1, Generic.Instance.gameData.playerInfo.Kill);
            Assert.Equal("01", UI.Get<Text>("pvpKilled").text);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Static enemies

        /// <summary>The player's body, as his model's collider stands: two units tall.</summary>
        private static void Body(GameObject who)
        {
            var body = who.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 1f, 0f);
            body.size = new Vector3(1f, 2f, 1f);
        }

        /// <summary>An alert static enemy with its health, 20 units in front of the player.</summary>
        private static StaticEnemy Turret(StaticEnemy.Type type) => Build(() =>
        {
            Body(Player);
            var enemy = Make<StaticEnemy>(type.ToString());
            enemy.transform.position = Player.transform.position + new Vector3(0f, 0f, 20f);
            enemy.enemyType = type;
            enemy.IsAlert = true;
            enemy.Set("damage", 20f).Set("fireRate", 10f);
            enemy.Add<Animator>();
            enemy.Add<ObjectHealth>();
            enemy.Add<OffScreenIndicatorPoint>();
            var body = enemy.Add<BoxCollider>();
            body.center = new Vector3(0f, 1f, 0f);
            body.size = new Vector3(1f, 3f, 1f);
            var rocket = Make<StaticEnemyBullet>("Rocket").Fill();
            Host.MakePrefab(rocket.gameObject);
            enemy.Set("bulletPrefab", rocket).Fill();
            enemy.Get<Transform>("bulletPoint").localPosition = new Vector3(0f, 1.5f, 0f);
            return enemy;
        });

        [Theory]
        [InlineData(StaticEnemy.Type.Sniper)]
        [InlineData(StaticEnemy.Type.RPG)]
        public void StaticEnemyFiresAtThePlayerAfterTheAlertTimerAndItsDeathCountsAKill(StaticEnemy.Type type)
        {
            Load();
            StaticEnemy enemy = Turret(type);
            Host.RunSeconds(2f);
            Assert.True(enemy.Get<GameObject>("alertRing").activeSelf);
            Assert.Equal("00 : 03", UI.Get<Text>("timerText").text);
            Assert.Equal(300f, PlayerHealth.health);

            Host.RunSeconds(4f);
            Assert.Equal(280f, PlayerHealth.health);
            Hit(enemy, 100f);
            Host.RunSeconds(3f);

            Assert.Equal(280f, PlayerHealth.health);
            Assert.Equal(1, GameController.Instance.Get<Belderix.Missions.MissionHandler>("missionHandler").KillCount);
            Assert.Equal("1/5", UI.Get<ProgressUI>("enemyKill").Get<Text>("progressText").text);
            Assert.Equal(1, Achievement(type == StaticEnemy.Type.Sniper ? Belderix.Achievements.Type.Sniper : Belderix.Achievements.Type.RPG));
            Assert.Empty(Object.FindObjectOfType<Ralnetia.OffScreenIndicator>().indicators);
            Host.RunSeconds(3f);
            Assert.False(enemy);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Zombies

        /// <summary>A pooled zombie (inactive unless placed) with a head and a leg hit point on layer 13.</summary>
        private static Belderix.Zombie.BasicAI Zombie(Transform pool, bool active = false, float speed = 3f)
        {
            var ai = Make<Belderix.Zombie.BasicAI>("Zombie", pool, active);
            ai.Add<Animator>();
            ai.Add<NavMeshAgent>();
            ai.Set("audioSource", ai.Add<AudioSource>()).Set("hitSounds", new List<AudioClip> { Beep }).Set("attackSounds", new List<AudioClip> { Beep });
            ai.syncFollow = new List<Belderix.Zombie.BasicAI.Sync> { new Belderix.Zombie.BasicAI.Sync { agentSpeed = speed, attackRange = 1.5f } };
            foreach (Belderix.Zombie.HitPart part in new[] { Belderix.Zombie.HitPart.Head, Belderix.Zombie.HitPart.Leg })
            {
                var point = Make<Belderix.Zombie.BasicHitPoint>(part.ToString(), ai.transform).Set("part", part);
                point.Add<BoxCollider>();
                point.gameObject.layer = 13;
            }
            return ai;
        }

        private static Belderix.Zombie.BasicAIShadow Marker(out Belderix.Zombie.BasicAI zombie)
        {
            Belderix.Zombie.BasicAI pooled = null;
            var marker = Build(() =>
            {
                var pool = Make("Zombies");
                pooled = Zombie(pool.transform);
                return Trigger<Belderix.Zombie.BasicAIShadow>("ZombieMarker", IgnoredLayer.ShadowTrigger, new Vector3(10f, 0f, 15f))
                    .Set("enemy", pool).Set("dogs", Make("Dogs"));
            });
            zombie = pooled;
            return marker;
        }

        private static void HitPart(Belderix.Zombie.BasicAI zombie, Belderix.Zombie.HitPart part, float value) =>
            zombie.transform.Find(part.ToString()).GetComponent<Belderix.Zombie.BasicHitPoint>()
                .ApplyDamage(new Belderix.Zombie.Damage { value = value, killerTransform = Player.transform });

        [Fact]
        public void ZombieFromItsMarkerChasesAndBitesThePlayerAndDiesToAHeadHit()
        {
            Load();
            Belderix.Zombie.BasicAIShadow marker = Marker(out Belderix.Zombie.BasicAI zombie);

            Enter(marker);
            Assert.False(marker.gameObject.activeSelf);
            Assert.True(zombie.gameObject.activeSelf);
            Assert.Equal(new Vector3(10f, 0f, 15f), zombie.transform.position);
            Host.RunSeconds(4f);
            Assert.Equal(2, zombie.GetComponent<Animator>().GetInteger("State"));
            Assert.True(Vector3.Distance(zombie.transform.position, Player.transform.position) <= 1.5f);
            zombie.Call("OnDamage");
            Assert.Equal(280f, PlayerHealth.health);

            HitPart(zombie, Belderix.Zombie.HitPart.Head, 50f);
            Host.Frame();

            Assert.True(zombie.GetComponent<Animator>().GetBool("IsDead"));
            Assert.Equal(10, zombie.GetComponent<Animator>().GetInteger("State"));
            Host.RunSeconds(7.5f);
            Assert.False(zombie.gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(Belderix.Zombie.HitPart.Head, 40f, 20f)]
        [InlineData(Belderix.Zombie.HitPart.Leg, 40f, 80f)]
        public void ZombieHitPointsScaleTheDamage(Belderix.Zombie.HitPart part, float damage, float healthLeft)
        {
            Load();
            Belderix.Zombie.BasicAI zombie = Build(() => Zombie(null, true));
            Host.Frame();

            HitPart(zombie, part, damage);

            Assert.Equal(healthLeft, zombie.Get<float>("health"), 3);
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ZombieThatLosesThePlayerWalksBackToItsMarkerElseIdlesWhereItIs(bool fromMarker)
        {
            Load();
            Belderix.Zombie.BasicAIShadow marker = null;
            Belderix.Zombie.BasicAI zombie;
            if (fromMarker)
            {
                marker = Marker(out zombie);
                Enter(marker);
            }
            else
            {
                zombie = Build(() => Zombie(null, true));
                zombie.transform.position = new Vector3(10f, 0f, 15f);
            }
            Host.RunSeconds(1f);

            Player.transform.position = new Vector3(10f, 0f, 60f);
            Host.RunSeconds(4f);

            Assert.Equal(fromMarker, !zombie.gameObject.activeSelf);
            Assert.Equal(fromMarker, marker && marker.gameObject.activeSelf);
            Assert.False(zombie.IsAlert);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Explosives and grenades

        [Fact]
        public void ShotBarrelExplodesDamagingHealthsInRangeLessWithDistance()
        {
            Load();
            Vector3 at = new Vector3(30f, 0f, 30f);
            Health guard = null;
            ObjectHealth crate = null;
            StaticEnemy sniper = null;
            var barrel = Build(() =>
            {
                var item = Make<ExplosiveItem>("Barrel").Set("effectMask", (LayerMask)(1 << 12)).Fill();
                item.transform.position = at;
                item.Add<ObjectHealth>().Set("health", 10f);
                item.Add<Rigidbody>();
                item.Add<MeshRenderer>();
                guard = Guard(at + new Vector3(10f, 0f, 0f));
                crate = Make<ObjectHealth>("Crate").Set("health", 1000f);
                crate.transform.position = at + new Vector3(0f, 0f, 4f);
                sniper = Turret(StaticEnemy.Type.Sniper);
                sniper.transform.position = at + new Vector3(-5f, 0f, 0f);
                foreach (Component c in new Component[] { crate.Add<BoxCollider>(), sniper }) c.gameObject.layer = 12;
                return item;
            });
            Host.Frame();

            Hit(barrel, 10f);
            Host.RunSeconds(1f);

            Assert.True(barrel.Get<GameObject>("blastEffect").activeSelf);
            Assert.Equal(100f - 500f / 10f, guard.health, 3);
            Assert.Equal(1000f - 500f / 4f, crate.Get<float>("health"), 3);
            Assert.Equal(1, GameController.Instance.Get<Belderix.Missions.MissionHandler>("missionHandler").KillCount);
            Assert.NotEqual(Vector3.zero, barrel.GetComponent<Rigidbody>().velocity);
            Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
            Assert.True(barrel.Get<GameObject>("itemEffect").activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ThrownGrenadeUsesOneAndBlastsZombiePartsAndEnemiesNearby()
        {
            ThrowGrenade hand = null;
            Load(() =>
            {
                var grenade = Make<PlayerGrenade>("Grenade").Fill();
                grenade.detail.maskLayer = (1 << 12) | (1 << 13);
                Host.MakePrefab(grenade.gameObject);
                var button = Make<Button>("GrenadeButton", UI.transform);
                Make<Text>("Count", button.transform);
                hand = Make<ThrowGrenade>("Hand", Player.transform).Set("prefab", grenade.Add<Rigidbody>()).Set("throwButton", button);
            });
            Vector3 at = Player.transform.position;
            Belderix.Zombie.BasicAI zombie = Build(() => Zombie(null, true, 0f));
            zombie.transform.position = at + new Vector3(0f, 0f, 4f);
            Health guard = Build(() => Guard(at + new Vector3(2f, 0f, 0f)));
            Host.Frame();
            Button throwButton = hand.Get<Button>("throwButton");
            Assert.Equal("02", throwButton.GetComponentInChildren<Text>().text);

            throwButton.onClick.Invoke();
            Assert.True(Player.GetComponent<Animator>().GetBool("throwGrenade"));
            hand.AnimationEvents("Throw");
            hand.AnimationEvents("End");
            Assert.Equal("01", throwButton.GetComponentInChildren<Text>().text);
            Host.RunSeconds(2.5f);
            Assert.Equal(100f, guard.health);
            Host.RunSeconds(1f);

            Assert.Equal(100f - 100f / 2f, guard.health, 3);
            Assert.Equal(100f - 100f / 4f * 2f - 100f / 4f * 0.5f, zombie.Get<float>("health"), 3);
            Assert.False(Player.GetComponent<WeaponControl>().IsThrow);
            Host.RunSeconds(1f);
            Assert.Null(Object.FindObjectOfType<PlayerGrenade>());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ExplosionTriggerAndFistDealTheirDamageToWhatTheyTouch()
        {
            Load();
            Health guard = Build(() => Guard(new Vector3(0f, 0f, 40f)));
            Hitmark mark = Build(() => Make<Hitmark>("Chest", guard.transform));
            mark.HealthScript = guard;
            mark.Add<BoxCollider>();
            var crate = Build(() => Make<Rigidbody>("Crate"));
            crate.transform.position = new Vector3(0f, 0f, 42f);
            crate.Add<BoxCollider>();
            var fist = Build(() => Make<FistDamage>("Fist", Player.transform));
            fist.plyahealth = PlayerHealth;
            fist.damage = 25f;
            fist.bloodfx = Host.MakePrefab(Make("Blood"));
            Host.Frame();

            fist.SendMessage("OnTriggerEnter", mark.GetComponent<Collider>());
            Assert.Equal(75f, guard.health);
            Assert.True(guard.GetComponent<Animator>().GetBool("Hurt"));
            var blast = Build(() => Make<ExplosionDeath>("Explosion"));
            blast.transform.position = new Vector3(0f, 0f, 40f);
            blast.SendMessage("OnTriggerEnter", guard.GetComponent<Collider>());
            Host.Frame();

            Assert.False(guard.alive);
            Assert.True(crate.velocity.z > 0f);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Pick-ups

        /// <summary>Delivers OnTriggerStay each physics step while the player stands in the trigger.</summary>
        private class Overlap : MonoBehaviour
        {
            public GameObject trigger;

            private void FixedUpdate()
            {
                if (trigger) trigger.SendMessage("OnTriggerStay", GetComponent<Collider>());
            }
        }

        [Theory]
        [InlineData(TypeStock.Bullet)]
        [InlineData(TypeStock.Health)]
        public void StandingAtARestockerRefillsAmmoOnInteractOrHealsAndUsesItUp(TypeStock type)
        {
            Load();
            WeaponInfo gun = Player.GetComponent<WeaponControl>().CurrentWeapon.weaponInfo;
            gun.AmmoLeft = 5;
            PlayerHealth.TakeDamage(20f);
            var crate = Build(() =>
            {
                Body(Player);
                var stock = Make<Restocker>("Crate");
                stock.TypeOfRestalk = type;
                Player.AddComponent<Overlap>().trigger = stock.gameObject;
                return stock;
            });
            Host.RunSeconds(1f);
            Assert.Equal(type == TypeStock.Bullet, crate.gameObject.activeSelf);

            CrossPlatformInput.SetButtonDown("Interact");
            Host.RunFrames(2);
            CrossPlatformInput.SetButtonUp("Interact");

            Assert.False(crate.gameObject.activeSelf);
            Assert.Equal(type == TypeStock.Bullet ? 30 : 5, gun.AmmoLeft);
            Assert.Equal(type == TypeStock.Bullet ? 280f : 300f, PlayerHealth.health);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DroppedPickUpAddsItsItemsToTheInventoryOnTheButton()
        {
            Load();
            var db = GameController.Instance.db;
            Host.Build(() =>
            {
                var prefab = Make<PickUpItem>("PickUp").Fill();
                prefab.gameObject.layer = (int)IgnoredLayer.KeyTrigger;
                prefab.Add<BoxCollider>();
                db.Set("pickUpItemPrefab", prefab);
                Host.MakePrefab(prefab.gameObject);
            });
            PickUpItem pickUp = Build(() => db.GetPickUpItem(new Vector3(10f, 0f, 7f), new List<InventoryType> { InventoryType.Grenade, InventoryType.Health }));

            Enter(pickUp);
            Assert.True(UI.Get<Button>("genericButton").gameObject.activeSelf);
            UI.OnGenericButtonClick();
            Host.Frame();

            Assert.Equal(4f, Item(InventoryType.Grenade).amount);
            Assert.Equal(2f, Item(InventoryType.Health).amount);
            Assert.Equal("Health", Message);
            Assert.False(pickUp);
            Assert.False(UI.Get<Button>("genericButton").gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void MysteryBoxOpensShowsItsPrizeAndStaysCollected()
        {
            Load();
            MysteryBox box = Build(() =>
            {
                Body(Player);
                var crate = Make<MysteryBox>("MysteryBox").Fill();
                crate.Add<Animator>();
                crate.uniqueId = "Box1";
                return crate;
            });
            Host.Frame();

            box.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
            Host.RunSeconds(1.5f);
            Assert.True(box.GetComponent<Animator>().GetBool("Open"));
            Assert.True(box.prizeModel.activeSelf);
            Assert.Equal(Vector3.one, box.prizeModel.transform.localScale);
            Host.RunSeconds(1f);

            Assert.False(box.gameObject.activeSelf);
            Assert.Equal("Collected", PlayerPrefs.GetString("Box1"));
            MysteryBox again = Build(() => Make<MysteryBox>("MysteryBox").Fill());
            again.uniqueId = "Box1";
            Host.Frame();
            Assert.False(again);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ScriptedTriggerSwitchesSceneObjectsAndTheRescueVehicleCompletesTheMission()
        {
            Load();
            GameObject guards = null, gate = null;
            var action = Build(() =>
            {
                guards = Make("Guards", null, false);
                gate = Make("Gate");
                return Trigger<TriggerAction>("Ambush", IgnoredLayer.ActivityTrigger)
                    .Set("activeList", new List<GameObject> { guards }).Set("deactiveList", new List<GameObject> { gate });
            });
            var door = Build(() =>
            {
                var vehicle = Make<MissionRescueVehicle>("RescueChopper");
                var trigger = Trigger<Transform>("Door", IgnoredLayer.PlayerTrigger);
                trigger.SetParent(vehicle.transform, false);
                return trigger;
            });

            Enter(action);
            Host.RunSeconds(0.4f);
            Assert.False(guards.activeSelf);
            Host.RunSeconds(0.2f);
            Assert.True(guards.activeSelf);
            Assert.False(gate.activeSelf);

            Enter(door);
            Host.RunSeconds(4f);

            Assert.True(Shown(GamePlayUI.Type.MissionComplete));
            Assert.Equal(1, Achievement(Belderix.Achievements.Type.Survive));
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Achievements

        [Fact]
        public void SkippingTheSkyDiveCountsTheSkyDiverAchievement()
        {
            LoadBattle(() =>
            {
                var pool = GameController.Instance.Get<List<Belderix.Missions.BattleMission>>("battleMissions")[0].Get<GameObject>("backupEnemies");
                for (int i = 0; i < 3; i++) Make("Backup " + i, pool.transform, false);
            });
            Host.RunSeconds(22f);
            Assert.True(Shown(GamePlayUI.Type.SkyDiver));

            Object.FindObjectOfType<Belderix.SkyDiver.SkyDiverUI>().OnSkipButtonClick();
            Host.RunSeconds(1f);

            Assert.Equal(1, Achievement(Belderix.Achievements.Type.SkyDiver));
            Assert.True(Player.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        #endregion
    }
}

/*
 * Plays career objectives in the Gameplay scene by building each objective's objects into the live
 * scene and driving them with trigger messages, button handlers, input and simulated time from
 * Host. ObjectiveTest supplies the shared helpers: Load builds the scene, Build and Trigger make
 * objects, Enter, Hit and Body replace physics contact and damage, and Shown, Count, Item and
 * Message read the results. Helpers in ObjectiveTests assemble the rigs that several tests share,
 * such as the bomb rig, the escaping target and the vehicle.
 */
using System.Collections.Generic;
using Belderix;
using Belderix.Bomb;
using Belderix.Enum;
using Belderix.Inventory;
using Belderix.Mission;
using Belderix.Missions;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.SceneKit;
using Ach = Belderix.Achievements.Type;
using Input = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager;
using Panel = Belderix.GamePlayUI.Type;

namespace Game.Tests;

/// <summary>Career mission 1 with an objective's objects, driven as the player would; no test may leave an exception.</summary>
public abstract class ObjectiveTest : GameTest, System.IDisposable
{
    /// <summary>
    /// xUnit disposes the test class after each test, so every test ends by asserting that Host
    /// recorded no exception.
    /// </summary>
    public void Dispose() => Assert.Empty(Host.Exceptions);

    /// <summary>
    /// A short mono clip of 4410 samples at 44100 Hz, a tenth of a second long, given to bombs as
    /// both of their beep sounds.
    /// </summary>
    protected static readonly AudioClip Beep = AudioClip.Create("Beep", 4410, 1, 44100, false);
    protected static GameObject Player => GameController.Instance.mainPlayer;
    protected static GamePlayUI UI => Object.FindObjectOfType<GamePlayUI>();
    protected static Health PlayerHealth => Player.GetComponent<Health>();
    protected static MissionHandler Mission => GameController.Instance.Get<MissionHandler>("missionHandler");
    /// <summary>
    /// The HUD's message title text, read after objectives to see what the player is asked to do.
    /// </summary>
    protected static string Message => UI.Get<Text>("msgTitle").text;

    /// <summary>Loads the Gameplay scene; extra adds to it before it wakes.</summary>
    protected static void Load(System.Action extra = null, GameType type = GameType.Mission)
    {
        // The scene builder runs the generic and gameplay setup and then extra, so extra's objects
        // exist before the scene's objects wake.
        Scenes.Register();
        Scenes.StartType = type;
        Host.RegisterScene("Gameplay", () =>
        {
            Scenes.MakeGeneric();
            Scenes.Gameplay();
            extra?.Invoke();
        });
        SceneManager.LoadScene("Gameplay");
        // StartType goes back to Mission so that a later Load without a type starts a mission. The
        // three frames that follow let the scene start.
        Scenes.StartType = GameType.Mission;
        Host.RunFrames(3);
    }

    protected static T Build<T>(System.Func<T> make)
    {
        // Runs make inside Host.Build and hands its result out through the captured local; if make
        // is not run, the default value is returned.
        T made = default;
        Host.Build(() => made = make());
        return made;
    }

    protected static T Trigger<T>(string name, IgnoredLayer layer, Vector3 at = default) where T : Component
    {
        // A box collider is added and the object is put on the given layer, so objectives that
        // sort their contacts by layer accept it.
        var t = Make<T>(name);
        t.Add<BoxCollider>().gameObject.layer = (int)layer;
        t.transform.position = at;
        return t;
    }

    /// <summary>
    /// Sends the trigger message to the player itself with the trigger's collider, so no physics
    /// overlap is needed; passing enter as false sends OnTriggerExit instead.
    /// </summary>
    protected static void Enter(Component trigger, bool enter = true) =>
        Player.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", trigger.GetComponent<Collider>());

    /// <summary>
    /// GameObject.Find returns only active objects, so a panel counts as shown only while an active
    /// object named after its type plus "UI" exists.
    /// </summary>
    protected static bool Shown(Panel panel) => GameObject.Find(panel + "UI") != null;

    /// <summary>
    /// An achievement that was never counted reads 0.
    /// </summary>
    protected static int Count(Ach type) => PlayerPrefs.GetInt("Achievement_" + type);

    protected static Details Item(InventoryType type) => Generic.Instance.ivDetail.getCurrentDetail(type);

    /// <summary>
    /// Damage is dealt through the target's ObjectHealth, as if it came from a bomb.
    /// </summary>
    protected static void Hit(Component target, float value) =>
        target.GetComponent<ObjectHealth>().TakeDamage(new CharacterDB.Damage { value = value, weapon = InventoryType.Bomb });

    /// <summary>A two-unit-tall body collider, as a character model has.</summary>
    protected static void Body(GameObject who, float height = 2f)
    {
        var body = who.AddComponent<BoxCollider>();
        // A centre at height 1 with a height of 2 spans from the object's origin up to 2 units.
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, height, 1f);
    }

    /// <summary>A mission enemy on layer 12, alive as the scene sets it.</summary>
    protected static Health Guard(Vector3 at)
    {
        var enemy = Make<Health>("Guard");
        enemy.alive = true;
        // The brain's Player field is set to the guard's own object, the one holding the Animator
        // just added. Layer 12 is the layer selected by the bombs' hit mask.
        enemy.Add<TDKAI_Brain>().Player = enemy.Add<Animator>().gameObject;
        enemy.Add<BoxCollider>().gameObject.layer = 12;
        enemy.transform.position = at;
        return enemy;
    }
}

/// <summary>Career objectives: hostage, escaping target, bombs, door, waypoints, vehicle, pick-ups, achievements.</summary>
public class ObjectiveTests : ObjectiveTest
{
    /// <summary>The instant-purchase offer as the scene holds it: active, its pop-up animated.</summary>
    private static Text Offer()
    {
        // Makes sure the item has an Animator before the offer is activated, so the pop-up can
        // animate. The returned title shows which item is being offered.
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

    [Theory]
    [InlineData(true, Panel.MissionComplete)]
    [InlineData(false, Panel.MissionFail)]
    public void HostageRescuedBeforeTheTimerRunsOutCompletesTheMission(bool rescue, Panel result)
    {
        Load();
        // With a 10 s rescue time, the timer shows 00 : 06 after 4 s. The further 8 s pass the
        // deadline, so only a rescue before it completes the mission and counts the achievement.
        var hostage = Build(() => Trigger<HostageRescue>("Hostage", IgnoredLayer.ShadowTrigger).Set("rescueTime", 10f));
        Host.Build(() => hostage.Add<NavMeshAgent>().Add<Animator>());
        Host.RunSeconds(4f);
        Assert.Equal("00 : 06", UI.Get<Text>("timerText").text);

        if (rescue) Enter(hostage);
        Host.RunSeconds(8f);

        Assert.True(Shown(result));
        Assert.Equal(rescue ? 1 : 0, Count(Ach.RescueMission));
    }

    private static EnemyEscape Escape(out HelicopterRemoter helicopter)
    {
        // The helicopter's fly point sits 50 units up, and the failing case ends with the
        // helicopter at that height.
        var heli = helicopter = Build(() => Make<HelicopterRemoter>("Helicopter").Set("flyPoint", Make("FlyPoint").transform));
        heli.Get<Transform>("flyPoint").position = new Vector3(0f, 50f, 0f);
        return Build(() =>
        {
            var escape = Make<EnemyEscape>("Target");
            escape.Add<ObjectHealth>().Add<Animator>().Add<NavMeshAgent>();
            var routes = new List<EnemyEscape.Route>();
            // Two run legs of 2 s each, to points 4 and 8 units along z.
            for (int i = 1; i <= 2; i++)
            {
                routes.Add(new EnemyEscape.Route { target = Make("Route " + i).transform, time = 2f, movementType = EnemyEscape.MovementType.Run });
                routes[i - 1].target.position = new Vector3(0f, 0f, 4f * i);
            }
            return escape.Set("routes", routes).Set("_Canvas", escape.transform).Set("distanceText", Make<Text>("Distance")).Set("helicopter", heli);
        });
    }

    [Theory]
    [InlineData(true, Panel.MissionComplete)]
    [InlineData(false, Panel.MissionFail)]
    public void EscapingTargetKilledOnItsLastLegCompletesTheMissionElseEscapesByHelicopter(bool kill, Panel result)
    {
        Load();
        EnemyEscape target = Escape(out HelicopterRemoter helicopter);
        Host.RunSeconds(0.5f);
        // A hit at 0.5 s, on the first leg, must not complete the mission; only the second hit, at
        // 5 s, decides the outcome.
        Hit(target, 1000f);
        Host.RunSeconds(4.5f);
        Assert.False(Shown(Panel.MissionComplete));
        if (kill) Hit(target, 1000f);
        Host.RunSeconds(2f);
        // Left alive, the target is parented to the helicopter and the player is told to destroy
        // it. Killed, the target stays unparented and the message is empty.
        Assert.Equal(!kill, target.transform.parent == helicopter.transform);
        Assert.Equal(kill ? "" : "Destroy Helicopter", Message);

        Host.RunSeconds(11f);

        Assert.True(Shown(result));
        Assert.Equal(kill ? 0f : 50f, helicopter.transform.position.y);
    }

    /// <summary>The bomb-planting rig of a bomb mission, with an enemy guard 2.5 units from where the bomb lies.</summary>
    private static BombPlantingController Bombs(out Health guard, Vector3 bombAt)
    {
        Health enemy = null;
        var rig = Build(() =>
        {
            // The blast reaches 5 units and hits only layer 12, the guard's layer; 1 << 12 is
            // 4096.
            var bomb = Make<PlantedBombBehaviour>("BombPrefab").Set("hitRadius", 5f).Set("hitMask", (LayerMask)(1 << 12)).Fill();
            Host.MakePrefab(bomb.Set("beepSound", Beep).Set("fastBeepSound", Beep).gameObject);
            // The guard stands 2.5 units along x from the bomb, inside the 5-unit radius.
            enemy = Guard(bombAt + new Vector3(2.5f, 0f, 0f));
            return Make<BombPlantingController>("BombPlanting").Set("player", Player.transform)
                .Set("playerCamera", GameController.Instance.mainCamera).Set("blastBombPrefab", bomb.gameObject).Fill();
        });
        // The events receiver is given an Animator after it is built, so the planting animation
        // has one to drive.
        Host.Build(() => rig.Get<AnimationEventsReceiver>("eventsReceiver").Add<Animator>());
        guard = enemy;
        return rig;
    }

    [Fact]
    public void PlantingTheBombAtThePointBlastsItAndCompletesTheMission()
    {
        Load();
        // A time upgrade of 20 is added to the bomb item before planting.
        Item(InventoryType.Bomb).upgradeList.Add(new Details.Upgrade { type = InventoryUpgradeType.Time, Value = 20f });
        BombPlantingController rig = Bombs(out Health guard, Player.transform.position);
        var point = Build(() => Trigger<BombPlantingPoint>("PlantingPoint", IgnoredLayer.KeyTrigger));
        // The planting point registers an off-screen indicator, which is removed once the bomb is
        // planted.
        var indicators = Object.FindObjectOfType<Ralnetia.OffScreenIndicator>().indicators;
        Assert.Contains(indicators, i => i.target == point.transform);

        Enter(point);
        Host.RunSeconds(1f);
        Assert.True(Shown(Panel.BombPlant) && !Player.activeSelf);
        var ui = rig.Get<BombPlantingUI>("ui");
        ui.OnPlantingButtonClick(true);
        // Holding for 2.5 s reads 50 %, so a full plant takes 5 s. Releasing resets the progress
        // to 00 %, and the next 7 s hold completes the plant.
        Host.RunSeconds(2.5f);
        Assert.Equal("50 %", ui.Get<Text>("percentage").text);
        ui.OnPlantingButtonClick(false);
        Host.Frame();
        Assert.Equal("00 %", ui.Get<Text>("percentage").text);
        ui.OnPlantingButtonClick(true);
        Host.RunSeconds(7f);

        Assert.True(Shown(Panel.Player) && Player.activeSelf);
        Assert.Empty(indicators);
        // Planting uses up the only bomb.
        Assert.Equal(0f, Item(InventoryType.Bomb).amount);
        Assert.Equal(1, Count(Ach.BombPlant));
        // The blast and the mission completion come later than 18 s but within 21 s after the
        // plant.
        Host.RunSeconds(18f);
        Assert.False(Shown(Panel.MissionComplete));
        Host.RunSeconds(3f);

        Assert.True(Shown(Panel.MissionComplete));
        // 5 × 50 / 2.5 is 100, so the guard 2.5 units from the bomb is expected to be left at 0 of
        // its 100 health.
        Assert.Equal(100f - 5f * 50f / 2.5f, guard.health, 3);
    }

    [Fact]
    public void WithoutABombThePlantingPointOffersOneAndStaysForLater()
    {
        Load();
        // The offer is prepared before the bombs are taken away, so entering the point can fill in
        // its title.
        Text offer = Offer();
        Item(InventoryType.Bomb).amount = 0f;
        Bombs(out _, Vector3.zero);
        var point = Build(() => Trigger<BombPlantingPoint>("PlantingPoint", IgnoredLayer.KeyTrigger));

        Enter(point);
        Host.Frame();
        Assert.Equal("Collect Bomb", offer.text);
        // Leaving the point without a bomb keeps the point active and the player in play, so the
        // point can be used once a bomb is held.
        Enter(point, false);
        Host.RunSeconds(1f);

        Assert.True(point.gameObject.activeSelf && Player.activeSelf);
        Item(InventoryType.Bomb).amount = 1f;
        Enter(point);
        Host.RunSeconds(1f);
        Assert.True(Shown(Panel.BombPlant));
    }

    private static PlantedBombBehaviour EnemyBomb(out BombPlantingController rig, out Health guard)
    {
        // The enemy bomb lies 2 units ahead of the player along z. It has a 30 s fuse and the same
        // 5-unit blast on layer 12 as the planted bomb.
        Vector3 at = Player.transform.position + new Vector3(0f, 0f, 2f);
        rig = Bombs(out guard, at);
        return Build(() => Trigger<PlantedBombBehaviour>("EnemyBomb", IgnoredLayer.KeyTrigger, at).Set("IsEnemyBomb", true)
            .Set("bombExplosionTime", 30f).Set("hitRadius", 5f).Set("hitMask", (LayerMask)(1 << 12))
            .Set("beepSound", Beep).Set("fastBeepSound", Beep).Fill());
    }

    [Fact]
    public void HoldingDefuseWithAKitDefusesTheEnemyBombAndCompletesTheMission()
    {
        Load();
        PlantedBombBehaviour bomb = EnemyBomb(out BombPlantingController rig, out _);
        Host.RunSeconds(1f);
        Enter(bomb);
        // Entering the bomb with a kit shows the defuse button.
        Assert.True(rig.Get<Button>("BombDefusingButton").gameObject.activeSelf);

        rig.OnDefuseButtonClick(true);
        // Holding for 11 s finishes the defuse, uses up the kit and counts the achievement.
        Host.RunSeconds(11f);

        Assert.Equal("Bomb Has Been Defused..", rig.Get<ProgressUI>("BombDefuseProgress").Get<Text>("progressText").text);
        Assert.Equal(0f, Item(InventoryType.DefuseKit).amount);
        Assert.Equal(1, Count(Ach.BombDefuse));
        Assert.True(Shown(Panel.MissionComplete));
    }

    [Fact]
    public void WithoutAKitDefuseOffersOneAndTheEnemyBombBlastsFailingTheMission()
    {
        Load();
        Text offer = Offer();
        Item(InventoryType.DefuseKit).amount = 0f;
        PlantedBombBehaviour bomb = EnemyBomb(out BombPlantingController rig, out Health guard);
        Host.RunSeconds(9.5f);
        // A 30 s fuse less 9.5 s leaves 20.5 s, shown as 00 : 20.
        Assert.Equal("00 : 20", UI.Get<Text>("timerText").text);
        Enter(bomb);
        rig.OnDefuseButtonClick(true);
        Host.Frame();
        Assert.Equal("Collect DefuseKit", offer.text);

        // The 22 s that follow pass the end of the fuse: the bomb goes off, the guard drops to 0
        // and the mission fails.
        Host.RunSeconds(22f);

        Assert.False(bomb.gameObject.activeSelf);
        Assert.Equal(100f - 5f * 50f / 2.5f, guard.health, 3);
        Assert.True(Shown(Panel.MissionFail));
    }

    [Fact]
    public void ReleasingDefuseAndHoldingItAgainUsesOneKit()
    {
        Load();
        Item(InventoryType.DefuseKit).amount = 3f;
        PlantedBombBehaviour bomb = EnemyBomb(out BombPlantingController rig, out _);
        Enter(bomb);

        // The button is held for 4 s and released for 4 s. After holding it again, 9 s is not
        // enough but 11 s is, so progress starts over on release. The second hold still uses only
        // one of the three kits.
        rig.OnDefuseButtonClick(true);
        Host.RunSeconds(4f);
        rig.OnDefuseButtonClick(false);
        Host.RunSeconds(4f);
        rig.OnDefuseButtonClick(true);
        Host.RunSeconds(9f);
        Assert.False(bomb.isDefuse);
        Host.RunSeconds(2f);

        Assert.True(bomb.isDefuse);
        Assert.Equal(2f, Item(InventoryType.DefuseKit).amount);
        Assert.Equal(1, Count(Ach.BombDefuse));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LockedDoorOpensToItsAngleAndClosesWithALockKeyElseAsksToFindOne(bool hasKey)
    {
        Load();
        Item(InventoryType.LockKey).amount = hasKey ? 1f : 0f;
        // A hatch tilted 85° on its hinge, that opens the other way round.
        var door = Build(() => Trigger<KeySystem>("Door", IgnoredLayer.KeyTrigger).Set("openRotationObj", Make("Hinge")).Set("openAngle", new Vector3(0f, -90f, 0f)));
        Transform hinge = door.Get<GameObject>("openRotationObj").transform;
        // The hinge starts tilted 85° on x, at 30° on y.
        hinge.localEulerAngles = new Vector3(85f, 30f, 0f);
        Host.Frame();

        // With a key, the generic icon must be the lock key's sprite; without one, both sides of
        // the check are null.
        Enter(door);
        Assert.Equal(hasKey ? Item(InventoryType.LockKey).ivSprite : null, hasKey ? UI.Get<Image>("iconImage").sprite : null);
        UI.OnGenericButtonClick();
        Host.RunSeconds(0.1f);
        // Leaving and entering again after the click lets the door act on the key state before it
        // swings.
        Enter(door, false);
        Enter(door);
        Host.RunSeconds(1f);

        // With a key, the hinge turns to openAngle's y of -90, which localEulerAngles reads back
        // as 270. Without a key it stays at 30 and the message reads Find.
        Assert.Equal(hasKey ? 270f : 30f, hinge.localEulerAngles.y, 3);
        Assert.Equal(hasKey ? "" : "Find", Message);
        // The button shown again while the door opened closes it; closed, the door shows the button once more.
        UI.OnGenericButtonClick();
        Host.RunSeconds(1f);
        // The second click swings the door back to 30.
        Assert.Equal(30f, hinge.localEulerAngles.y, 3);
        Enter(door, false);
        Enter(door);
        // Re-entering shows the button again only when a key is held.
        Assert.Equal(hasKey, UI.Get<Button>("genericButton").gameObject.activeSelf);
    }

    [Fact]
    public void ReachingEachWaypointShowsTheNextAndTheLastCompletesTheMission()
    {
        var points = new List<GameObject>();
        Load(() =>
        {
            for (int i = 1; i <= 2; i++)
            {
                // The waypoints are built inactive, with IsDeActive set, inside Load's scene
                // builder, and are handed to the first mission's points before the scene wakes.
                var point = Make<Belderix.Indicator>("Waypoint " + i, null, false).Set("IsDeActive", true);
                // The waypoints stand at x 10, at z 15 and z 25.
                point.Set("distanceText", Make<TextMesh>("Distance", point.transform)).transform.position = new Vector3(10f, 0f, 5f + 10f * i);
                points.Add(point.gameObject);
            }
            GameController.Instance.Get<List<MissionHandler>>("missions")[0].Set("points", points);
        });
        // The first waypoint's distance text reads 10 m once the scene runs.
        Assert.Equal("10 m", points[0].GetComponent<Belderix.Indicator>().Get<TextMesh>("distanceText").text);

        Player.transform.position = points[0].transform.position;
        Host.Frame();
        Assert.False(points[0].activeSelf);
        Assert.True(points[1].activeSelf);
        // Standing half a unit off the last waypoint still counts as reaching it.
        Player.transform.position = points[1].transform.position + new Vector3(0.5f, 0f, 0f);
        Host.RunSeconds(2f);

        Assert.False(points[1].activeSelf);
        Assert.True(Shown(Panel.MissionComplete));
    }

    private static Rcc_VehicleControl Vehicles(out Rcc_DummyVehicle dummy)
    {
        // The parked car stands at (20, 0, 5), turned 90° about y.
        var parked = dummy = Build(() => Trigger<Rcc_DummyVehicle>("ParkedCar", IgnoredLayer.KeyTrigger, new Vector3(20f, 0f, 5f)));
        parked.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        return Build(() =>
        {
            var rcc = Make<Rcc_VehicleControl>("VehicleControl").Fill();
            // The driven body is built inactive, with a 2 × 3 × 4 collider.
            var body = Make<Rcc_Vehicle>("Car", null, false).Add<BoxCollider>();
            body.size = new Vector3(2f, 3f, 4f);
            rcc.vehicle = body.gameObject;
            return rcc;
        });
    }

    private static Belderix.BattleRoyal.AI Bot() => Build(() =>
    {
        var bot = Make<Belderix.BattleRoyal.AI>("Bot").Fill();
        var gun = Make<Belderix.BattleRoyal.AIWeapon>("Gun", bot.transform).Fill();
        gun.GunUser = bot.gameObject;
        gun.Damage = 20f;
        // The bullet spawn is moved under BulletSpawner and keeps its local position, rotation and
        // scale, because worldPositionStays is false.
        gun.bulletspawn.SetParent(gun.BulletSpawner, false);
        bot.Add<Animator>().Add<BoxCollider>();
        return bot;
    });

    [Fact]
    public void DrivenCarCarriesThePlayerTakesHisDamageRamsBotsDeadAndParksWhereItStops()
    {
        Load(null, GameType.BattleRoyal);
        Rcc_VehicleControl rcc = Vehicles(out Rcc_DummyVehicle dummy);
        var bot = Bot();
        Host.Frame();
        // The player starts on the parked car, and his z is kept to check where he is left after
        // driving.
        Player.transform.position = dummy.transform.position;
        float z = Player.transform.position.z;

        Enter(dummy);
        Assert.Same(rcc.doorIcon, UI.Get<Image>("iconImage").sprite);
        UI.OnGenericButtonClick();
        Host.RunSeconds(1.5f);

        Assert.True(Shown(Panel.RCC) && rcc.vehicle.activeSelf && rcc.vehicleCamera.activeSelf);
        Assert.False(dummy.gameObject.activeSelf || Player.activeSelf);
        // The driven body takes the parked car's place.
        Assert.Equal(new Vector3(20f, 0f, 5f), rcc.vehicle.transform.position);
        rcc.vehicle.transform.position += new Vector3(0f, 0f, 30f);
        // With the enemy alerted, one second costs the player 20 health, the bot gun's damage,
        // leaving 280 even though he sits in the car.
        GameController.Instance.Set("IsAlertEnemy", true);
        Host.RunSeconds(1f);
        Assert.Equal(280f, PlayerHealth.health);
        // Ramming the bot kills it and counts 01 on the kill counter.
        rcc.vehicle.SendMessage("OnCollisionEnter", new Collision(bot.GetComponent<Collider>()));
        Assert.True(bot.GetComponent<Animator>().GetBool("Dead"));
        Assert.Equal("01", UI.Get<Text>("pvpKilled").text);

        rcc.OnDriveOut();
        Host.RunSeconds(1.5f);

        Assert.True(Shown(Panel.Player) && Player.activeSelf && dummy.gameObject.activeSelf);
        Assert.False(rcc.vehicle.activeSelf);
        Assert.Null(Player.transform.parent);
        // Driving out parks the dummy where the body stood, 30 units further along z, and leaves
        // the player unparented at his start z + 30.
        Assert.Equal(new Vector3(20f, 0f, 35f), dummy.transform.position);
        Assert.Equal(z + 30f, Player.transform.position.z, 3);
    }

    /// <summary>Delivers OnTriggerStay each physics step while its object stands in the trigger.</summary>
    private class Overlap : MonoBehaviour
    {
        public GameObject trigger;

        /// <summary>
        /// Runs every physics step, giving the restocker trigger-stay messages without a physics
        /// overlap.
        /// </summary>
        private void FixedUpdate() => trigger.SendMessage("OnTriggerStay", GetComponent<Collider>());
    }

    [Theory]
    [InlineData(TypeStock.Bullet)]
    [InlineData(TypeStock.Health)]
    public void StandingAtARestockerRefillsAmmoOnInteractOrHealsAndUsesItUp(TypeStock type)
    {
        Load();
        WeaponInfo gun = Player.GetComponent<WeaponControl>().CurrentWeapon.weaponInfo;
        // Emptying the magazine and ammo makes the reload hint show, and 20 damage leaves the
        // player at 280.
        gun.AmmoLeft = gun.megazine = 0;
        GameObject hint = UI.Get<GameObject>("reloadHints");
        PlayerHealth.TakeDamage(20f);
        var crate = Build(() =>
        {
            // Body gives the player the collider that Overlap sends.
            Body(Player);
            var stock = Make<Restocker>("Crate");
            stock.TypeOfRestalk = type;
            Player.AddComponent<Overlap>().trigger = stock.gameObject;
            return stock;
        });
        Host.RunSeconds(1f);
        // A health crate heals the player to 300 and is used up within the first second without
        // Interact; a bullet crate waits for Interact.
        Assert.Equal(type == TypeStock.Bullet, crate.gameObject.activeSelf);
        Assert.True(hint.activeSelf);

        // Interact is held for two frames so that a trigger-stay arrives while it is down. The
        // bullet crate then refills 30 rounds and hides the hint.
        Input.SetButtonDown("Interact");
        Host.RunFrames(2);
        Input.SetButtonUp("Interact");

        Assert.False(crate.gameObject.activeSelf);
        Assert.Equal(type == TypeStock.Bullet ? 30 : 0, gun.AmmoLeft);
        Assert.Equal(type == TypeStock.Health, hint.activeSelf);
        Assert.Equal(type == TypeStock.Bullet ? 280f : 300f, PlayerHealth.health);
    }

    [Fact]
    public void DroppedPickUpAddsItsItemsToTheInventoryOnTheButton()
    {
        Load();
        var db = GameController.Instance.db;
        // The pick-up prefab is set on the database before GetPickUpItem instantiates it at the
        // origin with a grenade and a health item.
        Host.Build(() => db.Set("pickUpItemPrefab", Trigger<PickUpItem>("PickUp", IgnoredLayer.KeyTrigger).Fill()));
        Host.MakePrefab(db.Get<PickUpItem>("pickUpItemPrefab").gameObject);
        PickUpItem pickUp = Build(() => db.GetPickUpItem(Vector3.zero, new List<InventoryType> { InventoryType.Grenade, InventoryType.Health }));

        Button action = UI.Get<Button>("genericButton");
        Assert.False(action.gameObject.activeSelf);
        Enter(pickUp);
        Assert.True(action.gameObject.activeSelf);
        action.onClick.Invoke();
        Host.Frame();

        Assert.Equal(2f, Item(InventoryType.Grenade).amount);
        Assert.Equal(2f, Item(InventoryType.Health).amount);
        // Both items rise to 2, the message names the last item, and the pick-up is destroyed.
        Assert.Equal("Health", Message);
        Assert.False(pickUp);
    }

    [Fact]
    public void MysteryBoxOpensShowsItsPrizeAndStaysCollected()
    {
        Load();
        MysteryBox box = Build(() =>
        {
            Body(Player);
            // uniqueId is the key of the box's prefs entry.
            return Make<MysteryBox>("MysteryBox").Fill().Add<Animator>().GetComponent<MysteryBox>().Set("uniqueId", "Box1");
        });
        Host.Frame();

        box.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        // 1.5 s after the trigger the box is open and its prize is at full scale. A second later
        // the box is gone and its prefs entry reads Collected.
        Host.RunSeconds(1.5f);
        Assert.True(box.GetComponent<Animator>().GetBool("Open") && box.prizeModel.activeSelf);
        Assert.Equal(Vector3.one, box.prizeModel.transform.localScale);
        Host.RunSeconds(1f);

        Assert.False(box.gameObject.activeSelf);
        Assert.Equal("Collected", PlayerPrefs.GetString("Box1"));
        // A new box with the same id is destroyed on its first frame, so a collected box stays
        // collected.
        MysteryBox again = Build(() => Make<MysteryBox>("MysteryBox").Fill().Set("uniqueId", "Box1"));
        Host.Frame();
        Assert.False(again);
    }

    [Fact]
    public void ScriptedTriggerSwitchesSceneObjectsAndTheRescueVehicleCompletesTheMission()
    {
        Load();
        GameObject guards = null, gate = null;
        // The objects in the trigger's activeList start inactive, and those in its deactiveList
        // start active.
        var action = Build(() => Trigger<TriggerAction>("Ambush", IgnoredLayer.ActivityTrigger)
            .Set("activeList", new List<GameObject> { (guards = Make("Guards", null, false)) }).Set("deactiveList", new List<GameObject> { (gate = Make("Gate")) }));
        var door = Build(() => Trigger<BoxCollider>("Door", IgnoredLayer.PlayerTrigger));
        // The door's collider, on the player-trigger layer, is made a child of the rescue vehicle.
        Host.Build(() => door.transform.SetParent(Make<MissionRescueVehicle>("RescueChopper").transform));

        Enter(action);
        // The switch happens between 0.4 s and 0.6 s after entering.
        Host.RunSeconds(0.4f);
        Assert.False(guards.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(guards.activeSelf);
        Assert.False(gate.activeSelf);

        Enter(door);
        // Entering the vehicle's door completes the mission within 4 s and counts the Survive
        // achievement.
        Host.RunSeconds(4f);

        Assert.True(Shown(Panel.MissionComplete));
        Assert.Equal(1, Count(Ach.Survive));
    }
}

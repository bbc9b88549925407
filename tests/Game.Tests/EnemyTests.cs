/*
 * Places career enemies and hazards around the loaded player and checks how they deal and take
 * damage. Turret builds an alert static enemy with a rocket prefab, Zombie builds a pooled zombie
 * with head and leg hit points on layer 13, and Marker puts an inactive zombie behind a shadow
 * trigger. Barrel builds an explosive with a layer mask. Each test calls Load first, builds its
 * objects through Build, then advances time and asserts on player health, kill count, achievements
 * and enemy state. Explosion tests check that damage falls off with distance and with the part
 * that was hit.
 */
using System.Collections.Generic;
using Belderix;
using Belderix.Inventory;
using Belderix.Zombie;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Example.SceneKit;
using Ach = Belderix.Achievements.Type;
using Input = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager;

namespace Game.Tests;

/// <summary>Career enemies: static snipers and RPGs, zombies, explosives, grenades and fists.</summary>
public class EnemyTests : ObjectiveTest
{
    /// <summary>An alert static enemy with its health and body, 20 units in front of the player.</summary>
    private static StaticEnemy Turret(StaticEnemy.Type type) => Build(() =>
    {
        // Set and Add return the component, so the private damage of 20 and fire rate can be set
        // in one chain. The 20 damage explains why player health goes from 300 to 280.
        var enemy = Make<StaticEnemy>(type.ToString()).Set("damage", 20f).Set("fireRate", 10f);
        enemy.transform.position = Player.transform.position + new Vector3(0f, 0f, 20f);
        enemy.enemyType = type;
        enemy.IsAlert = true;
        enemy.Add<Animator>().Add<ObjectHealth>().Add<OffScreenIndicatorPoint>();
        Body(enemy.gameObject, 3f);
        var rocket = Make<StaticEnemyBullet>("Rocket").Fill();
        // The rocket is made a prefab so the enemy can spawn copies of it as bullets. Its bullet
        // point sits 1.5 units up.
        Host.MakePrefab(rocket.gameObject);
        enemy.Set("bulletPrefab", rocket).Fill().Get<Transform>("bulletPoint").localPosition = new Vector3(0f, 1.5f, 0f);
        return enemy;
    });

    [Theory]
    [InlineData(StaticEnemy.Type.Sniper, Ach.Sniper)]
    [InlineData(StaticEnemy.Type.RPG, Ach.RPG)]
    public void StaticEnemyFiresAtThePlayerAfterTheAlertTimerAndItsDeathCountsAKill(StaticEnemy.Type type, Ach achievement)
    {
        Load();
        StaticEnemy enemy = Turret(type);
        Host.RunSeconds(2f);
        Assert.True(enemy.Get<GameObject>("alertRing").activeSelf);
        // Two seconds after the enemy is placed, the ring is on and the timer shows "00 : 03". No
        // damage lands until the four further seconds have passed.
        Assert.Equal("00 : 03", UI.Get<Text>("timerText").text);
        Assert.Equal(300f, PlayerHealth.health);
        Host.RunSeconds(4f);
        Assert.Equal(280f, PlayerHealth.health);

        Hit(enemy, 100f);
        Host.RunSeconds(3f);

        // One kill should count once in the mission, in the "1/5" progress text and in the
        // matching achievement. It should also clear the off-screen indicators.
        Assert.Equal(1, Mission.KillCount);
        Assert.Equal("1/5", UI.Get<ProgressUI>("enemyKill").Get<Text>("progressText").text);
        Assert.Equal(1, Count(achievement));
        Assert.Empty(Object.FindObjectOfType<Ralnetia.OffScreenIndicator>().indicators);
        Host.RunSeconds(3f);
        // A destroyed Unity object compares as false, so this checks that the enemy is gone six
        // seconds after dying.
        Assert.False(enemy);
    }

    [Fact]
    public void HoldingFireShootsAStaticEnemyDeadAtTheFireRateAndTheEmptiedGunReloads()
    {
        Load();
        StaticEnemy enemy = Turret(StaticEnemy.Type.Sniper);
        UIControl hud = Player.GetComponent<UIControl>();
        GameObject reloading = UI.Get<CanvasRenderer>("reloading").gameObject;
        Input.SetButtonDown("Fire1");
        Host.RunSeconds(1.8f);
        // After 1.8 seconds of held fire, 4 of the 30 rounds are spent and the sniper is already
        // dead.
        Assert.Equal("26", hud.Ammo.text);
        Assert.Equal(1, Mission.KillCount);

        Host.RunSeconds(13.5f);
        Assert.Equal("0", hud.Ammo.text);
        Assert.True(reloading.activeSelf);
        Input.SetButtonUp("Fire1");
        // Once the magazine is empty, releasing fire for 2.5 seconds should finish the reload: the
        // clip is back to "30" and the magazine count to "2".
        Host.RunSeconds(2.5f);

        Assert.False(reloading.activeSelf);
        Assert.Equal("30", hud.Ammo.text);
        Assert.Equal("2", hud.Magazine.text);

        // The look pad tilts the view 28 degrees up: the aim meets a zombie's head 5 units over the muzzle.
        BasicAI zombie = Build(() => Zombie(null, speed: 0f));
        zombie.transform.position = Player.transform.position + new Vector3(0f, 0f, 10f);
        zombie.transform.Find("Head").localPosition = new Vector3(0f, 5f, 0f);
        Input.SetAxis("Mouse Y", 28f);
        Host.Frame();
        Input.SetAxis("Mouse Y", 0f);
        Input.SetButtonDown("Fire1");
        Host.RunSeconds(0.3f);
        Input.SetButtonUp("Fire1");
        // A head hit within 0.3 seconds leaves the zombie at 50 health.
        Assert.Equal(50f, zombie.Get<float>("health"));
    }

    /// <summary>A pooled zombie (inactive unless placed) with a head and a leg hit point on layer 13.</summary>
    private static BasicAI Zombie(Transform pool, bool active = true, float speed = 3f)
    {
        // The zombie starts inactive whenever the caller passes active false, as Marker does for
        // the pooled one.
        var ai = Make<BasicAI>("Zombie", pool, active);
        ai.Add<Animator>().Add<NavMeshAgent>();
        ai.Set("audioSource", ai.Add<AudioSource>()).Set("hitSounds", new List<AudioClip> { Beep }).Set("attackSounds", new List<AudioClip> { Beep });
        // A single follow entry sets the agent speed, and its 1.5 attack range is the distance the
        // chase tests expect the zombie to close to.
        ai.syncFollow = new List<BasicAI.Sync> { new BasicAI.Sync { agentSpeed = speed, attackRange = 1.5f } };
        foreach (HitPart part in new[] { HitPart.Head, HitPart.Leg })
        {
            // Each hit point is named after its part, which is how Strike finds it. It sits on
            // layer 13, which grenade masks must include to reach it.
            Make<BasicHitPoint>(part.ToString(), ai.transform).Set("part", part).Add<BoxCollider>().gameObject.layer = 13;
        }
        return ai;
    }

    private static BasicAIShadow Marker(out BasicAI zombie)
    {
        // The same pool object is given as both the marker's enemy and dogs source. The inactive
        // zombie under it is the one the marker brings out at (10, 0, 15).
        var pool = Build(() => Make("Zombies"));
        zombie = Build(() => Zombie(pool.transform, false));
        return Build(() => Trigger<BasicAIShadow>("ZombieMarker", IgnoredLayer.ShadowTrigger, new Vector3(10f, 0f, 15f)).Set("enemy", pool).Set("dogs", pool));
    }

    private static void Strike(BasicAI zombie, HitPart part, float value) =>
        zombie.transform.Find(part.ToString()).GetComponent<BasicHitPoint>().ApplyDamage(new Damage { value = value, killerTransform = Player.transform });

    [Fact]
    public void ZombieFromItsMarkerChasesAndBitesThePlayerAndDiesToAHeadHit()
    {
        Load();
        BasicAIShadow marker = Marker(out BasicAI zombie);

        // Entering the marker hides it and places the pooled zombie at the marker's position.
        Enter(marker);
        Assert.False(marker.gameObject.activeSelf);
        Assert.Equal(new Vector3(10f, 0f, 15f), zombie.transform.position);
        Host.RunSeconds(4f);
        // After 4 seconds of chasing, the zombie is within its attack range, and its bite, called
        // directly, takes 20 from the player's 300.
        Assert.Equal(2, zombie.GetComponent<Animator>().GetInteger("State"));
        Assert.True(Vector3.Distance(zombie.transform.position, Player.transform.position) <= 1.5f);
        zombie.Call("OnDamage");
        Assert.Equal(280f, PlayerHealth.health);

        zombie.Call("DogAttackFreez");
        Strike(zombie, HitPart.Head, 50f);
        Host.Frame();

        Assert.True(zombie.GetComponent<Animator>().GetBool("IsDead"));
        // Seven and a half seconds after death the zombie is deactivated back in its pool.
        Host.RunSeconds(7.5f);
        Assert.False(zombie.gameObject.activeSelf);
        // The pool's zombie, frozen in its last life, chases again from the marker.
        marker.ShowAI();
        Host.RunSeconds(4f);
        Assert.True(Vector3.Distance(zombie.transform.position, Player.transform.position) <= 1.5f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ZombieThatLosesThePlayerWalksBackToItsMarkerElseIdlesWhereItIs(bool fromMarker)
    {
        Load();
        BasicAIShadow marker = null;
        BasicAI zombie;
        if (fromMarker)
        {
            marker = Marker(out zombie);
            Enter(marker);
        }
        else
        {
            zombie = Build(() => Zombie(null));
            zombie.transform.position = new Vector3(10f, 0f, 15f);
        }
        Host.RunSeconds(1f);

        // The player is moved 45 units from the zombie so it loses track.
        Player.transform.position = new Vector3(10f, 0f, 60f);
        Host.RunSeconds(4f);

        Assert.Equal(fromMarker, !zombie.gameObject.activeSelf);
        // When fromMarker is false, marker is null and Unity's boolean conversion gives false, so
        // both sides of this assert are equal in that case too.
        Assert.Equal(fromMarker, marker && marker.gameObject.activeSelf);
        Assert.False(zombie.IsAlert);
    }

    /// <summary>A barrel that blasts what lies on the mask's layers when its health runs out.</summary>
    private static ExplosiveItem Barrel(Vector3 at, int mask)
    {
        // The int mask is cast to LayerMask to fill the private effectMask field.
        var item = Make<ExplosiveItem>("Barrel").Set("effectMask", (LayerMask)mask).Fill();
        item.transform.position = at;
        // Ten health means a single Hit of 10 sets the barrel off.
        item.Add<ObjectHealth>().Set("health", 10f).Add<Rigidbody>().Add<MeshRenderer>();
        return item;
    }

    [Fact]
    public void ShotBarrelExplodesDamagingHealthsInRangeLessWithDistance()
    {
        Load();
        Vector3 at = new Vector3(30f, 0f, 30f);
        StaticEnemy sniper = Turret(StaticEnemy.Type.Sniper);
        StaticEnemy rpg = Turret(StaticEnemy.Type.RPG);
        // The RPG enemy's health component is removed before the blast.
        Object.Destroy(rpg.GetComponent<ObjectHealth>());
        Health guard = null;
        ObjectHealth crate = null;
        var barrel = Build(() =>
        {
            var item = Barrel(at, 1 << 12);
            guard = Guard(at + new Vector3(10f, 0f, 0f));
            crate = Make<ObjectHealth>("Crate").Set("health", 1000f);
            crate.transform.position = at + new Vector3(0f, 0f, 4f);
            // The chained assignment puts both the crate and the sniper on layer 12, the only
            // layer in the first barrel's mask.
            crate.Add<BoxCollider>().gameObject.layer = sniper.gameObject.layer = 12;
            sniper.transform.position = at + new Vector3(-5f, 0f, 0f);
            rpg.transform.position = at + new Vector3(0f, 0f, -5f);
            rpg.gameObject.layer = 12;
            return item;
        });
        Host.Frame();

        Hit(barrel, 10f);
        Host.RunSeconds(1f);

        Assert.True(barrel.Get<GameObject>("blastEffect").activeSelf);
        // Damage of 500 divided by distance: the guard at 10 units goes 100 → 50, and the crate at
        // 4 units goes 1000 → 875.
        Assert.Equal(100f - 500f / 10f, guard.health, 3);
        Assert.Equal(1000f - 500f / 4f, crate.Get<float>("health"), 3);
        Assert.Equal(2, Mission.KillCount);
        Assert.NotEqual(Vector3.zero, barrel.GetComponent<Rigidbody>().velocity);
        Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.True(barrel.Get<GameObject>("itemEffect").activeSelf);

        // The second barrel, 10 units back, adds layer 0 to its mask. The kill count must stay at
        // 2 and the RPG achievement at 1.
        var second = Build(() => Barrel(at + new Vector3(0f, 0f, -10f), (1 << 12) | 1));
        Hit(second, 10f);
        Host.RunSeconds(1f);
        Assert.Equal(2, Mission.KillCount);
        Assert.Equal(1, Count(Ach.RPG));
    }

    [Fact]
    public void ThrownGrenadeUsesOneAndBlastsEnemiesAndZombiePartsByDistanceAndPart()
    {
        ThrowGrenade hand = null;
        Load(() =>
        {
            // Two grenades show "02". One throw brings that to "01".
            Item(Belderix.Enum.InventoryType.Grenade).amount = 2;
            var grenade = Make<PlayerGrenade>("Grenade").Fill();
            // The grenade reaches layer 12 and layer 13, where the zombie hit points sit.
            grenade.detail.maskLayer = (1 << 12) | (1 << 13);
            Host.MakePrefab(grenade.gameObject);
            var button = Make<Button>("GrenadeButton", UI.transform);
            Make<Text>("Count", button.transform);
            hand = Make<ThrowGrenade>("Hand", Player.transform).Set("prefab", grenade.Add<Rigidbody>()).Set("throwButton", button);
        });
        Vector3 at = Player.transform.position;
        BasicAI zombie = Build(() => Zombie(null, true, 0f));
        zombie.transform.position = at + new Vector3(0f, 0f, 4f);
        Health guard = Build(() => Guard(at + new Vector3(2f, 0f, 0f)));
        Host.Frame();
        Text count = hand.Get<Button>("throwButton").GetComponentInChildren<Text>();
        Assert.Equal("02", count.text);

        hand.Get<Button>("throwButton").onClick.Invoke();
        Assert.True(Player.GetComponent<Animator>().GetBool("throwGrenade"));
        // The throw and end animation events are called directly instead of through an Animator
        // clip.
        hand.AnimationEvents("Throw");
        hand.AnimationEvents("End");
        Assert.Equal("01", count.text);
        // Nothing is damaged 2.5 seconds after the throw. By 3.5 seconds the blast has landed.
        Host.RunSeconds(2.5f);
        Assert.Equal(100f, guard.health);
        Host.RunSeconds(1f);

        // Blast 100 over distance: the guard at 2 units loses 50. The zombie at 4 units loses 25 ×
        // 2 on the head plus 25 × 0.5 on the leg, ending at 37.5.
        Assert.Equal(100f - 100f / 2f, guard.health, 3);
        Assert.Equal(100f - 100f / 4f * 2f - 100f / 4f * 0.5f, zombie.Get<float>("health"), 3);
    }

    [Fact]
    public void ExplosionTriggerAndFistDealTheirDamageToWhatTheyTouch()
    {
        Load();
        Health guard = Build(() => Guard(new Vector3(0f, 0f, 40f)));
        Hitmark mark = Build(() => Make<Hitmark>("Chest", guard.transform));
        mark.HealthScript = guard;
        // The fist's 25 damage doubled by this mark takes the guard from 100 to 50.
        mark.DamageMultiplier = 2f;
        mark.Add<BoxCollider>();
        var crate = Build(() => Make<Rigidbody>("Crate"));
        crate.transform.position = new Vector3(0f, 0f, 42f);
        crate.Add<BoxCollider>();
        var fist = Build(() => Make<FistDamage>("Fist", Player.transform));
        fist.plyahealth = PlayerHealth;
        fist.damage = 25f;
        fist.bloodfx = Host.MakePrefab(Make("Blood"));
        Host.Frame();

        // SendMessage calls the fist's trigger handler directly with the mark's collider, without
        // waiting for physics.
        fist.SendMessage("OnTriggerEnter", mark.GetComponent<Collider>());
        Assert.Equal(50f, guard.health);
        Assert.True(guard.GetComponent<Animator>().GetBool("Hurt"));
        var blast = Build(() => Make<ExplosionDeath>("Explosion"));
        blast.transform.position = new Vector3(0f, 0f, 40f);
        // The explosion trigger kills the guard outright. The crate two units farther along z is
        // expected to be pushed in +z.
        blast.SendMessage("OnTriggerEnter", guard.GetComponent<Collider>());
        Host.Frame();

        Assert.False(guard.alive);
        Assert.True(crate.velocity.z > 0f);
    }
}

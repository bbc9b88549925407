/*
 * Checks online play by adding PhotonView and PlayerNetworkControl to the career player. It then
 * drives weapon input, the serialize callback, ammo and health restockers, cover and an explosion.
 * A second test sends damage RPCs to a car and checks that it burns and then explodes. Both tests
 * assert that Host recorded no exception.
 */
using Belderix;
using Example;
using UnityEngine;
using static UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager;
using static Game.Tests.CareerTests;
using Xunit;

namespace Game.Tests
{
    /// <summary>Online play through the Photon stand-in: state sync, the player's RPCs and cars.</summary>
    public class NetworkTests : GameTest
    {
        [Fact]
        public void OnlinePlayerSyncsItsStateAndItsRpcsReachTheirMethods()
        {
            GameObject player = Play().mainPlayer;
            // The player needs a filled parkour detector, a view and a collider before the network
            // control is added, and the control must be handed the animation states by hand.
            player.AddComponent<ParkourDetecter>().Fill();
            player.AddComponent<PhotonView>();
            player.AddComponent<BoxCollider>();
            var net = player.AddComponent<PlayerNetworkControl>();
            net.AS_Scripts = player.GetComponent<AnimStates>();
            WeaponControl weapons = player.GetComponent<WeaponControl>();
            Health health = player.GetComponent<Health>();

            // NextWeapon moves to weapon index 2 and Melee goes back to 0, which is the slot then
            // written to the stream.
            Tap("NextWeapon");
            Assert.Equal(2, weapons.WeaponIndex);
            Tap("Melee");
            Assert.Equal(0, weapons.WeaponIndex);

            // A writing stream records the six synced values in send order. The reading stream
            // below is fed values in that same order, so the first lands in slot, the second in
            // SycSpeed and the fifth in SycInvincible.
            var sent = new PhotonStream(true);
            net.Call("OnPhotonSerializeView", sent, new PhotonMessageInfo());
            Assert.Equal(new object[] { 0, 0f, 0f, 0f, false, true }, sent.ToArray());
            net.Call("OnPhotonSerializeView", new PhotonStream(false, new object[] { 2, 0.5f, 0.25f, 0f, true, false }), new PhotonMessageInfo());
            Assert.Equal(2, net.Get<int>("slot"));
            Assert.Equal(0.5f, net.Get<float>("SycSpeed"));
            Assert.True(net.Get<bool>("SycInvincible"));

            // The weapon needs its own view for the refill. Interact held while the crate's
            // trigger-stay arrives refills AmmoLeft from 3 to the full total.
            weapons.CurrentWeapon.gameObject.AddComponent<PhotonView>();
            weapons.CurrentWeapon.weaponInfo.AmmoLeft = 3;
            var crate = SceneKit.Make<Restocker>("AmmoCrate");
            SetButtonDown("Interact");
            Host.Frame();
            crate.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
            SetButtonUp("Interact");
            Assert.Equal(weapons.CurrentWeapon.weaponInfo.Totalammo, weapons.CurrentWeapon.weaponInfo.AmmoLeft);

            // After 100 damage the medic heals the player to 230 and deactivates, so it can be
            // used only once.
            health.TakeDamage(100f);
            var medic = SceneKit.Make<Restocker>("Medic");
            medic.TypeOfRestalk = TypeStock.Health;
            medic.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
            Assert.Equal(230f, health.health);
            Assert.False(medic.gameObject.activeSelf);

            player.GetComponent<CoverSystemControl>().CastLayer = 1;
            BoxCollider wall = SceneKit.Make<BoxCollider>("Wall");
            // A wall 0.3 units ahead puts the player in cover on the next frame. Pushing forward
            // for three frames leaves cover and sets ExitCover on the animator.
            wall.transform.position = player.transform.position + new Vector3(0f, 0f, 0.3f);
            wall.size = new Vector3(4f, 2f, 0.2f);
            Host.Frame();
            Assert.True(player.GetComponent<AnimStates>().InCover);
            SetAxis("Vertical", 1f);
            Host.RunFrames(3);
            SetAxis("Vertical", 0f);
            Assert.False(player.GetComponent<AnimStates>().InCover);
            Assert.True(player.GetComponent<Animator>().GetBool("ExitCover"));
            SceneKit.Make<ExplosionDeath>("Blast").SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
            Assert.False(health.alive);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ADamagedCarBurnsAndThenExplodesOnce()
        {
            // The car's emission prefab goes into the pool under its own name, so the explosion
            // can instantiate it by that name.
            var car = SceneKit.Make<CarHealth>("Car").Fill();
            car.health = 100f;
            PhotonNetwork.PrefabPool[car.Emission.name] = car.Emission;
            PhotonView view = car.Add<PhotonView>();

            // 60 of 100 health leaves 40, so the car burns but stays whole. The next 50 takes it
            // below zero, and it explodes and swaps the default skin for the burnt one.
            view.RPC("Takedamage", PhotonTargets.AllBuffered, 60f);
            Host.Frame();
            Assert.True(car.Fire.activeSelf);
            Assert.False(car.Exploded);
            view.RPC("Takedamage", PhotonTargets.AllBuffered, 50f);
            Host.RunFrames(2);

            Assert.True(car.Exploded);
            Assert.True(car.BurntSkin.gameObject.activeSelf);
            Assert.False(car.DefaultSkin.gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }
    }
}

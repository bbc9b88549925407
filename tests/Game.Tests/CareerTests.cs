/*
 * Runs career missions in the gameplay scene and checks mission start, touch controls, damage,
 * death and revival, and the purchase offers. Play stores the chosen mission with its gun as the
 * selected mission, loads "Gameplay" and returns the live GameController. Each test then drives
 * input through CrossPlatformInputManager buttons and axes or by invoking UI buttons' onClick. It
 * lets frames or seconds pass, then asserts on player components, UI text and Generic.Instance
 * data. Virtual buttons and axes are static, so Dispose releases them after every test and held
 * input cannot leak into the next test.
 */
using System;
using Belderix;
using Belderix.Enum;
using Belderix.Inventory;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager;
using Xunit;

namespace Game.Tests
{
    /// <summary>Career mode from the gameplay scene: start, controls, damage, mission end, pause.</summary>
    public class CareerTests : GameTest, IDisposable
    {
        /// <summary>Loads career mission <paramref name="no"/> (its gun <paramref name="gun"/>), after the tutorial unless asked.</summary>
        internal static GameController Play(int no = 1, bool tutorialDone = true, InventoryType gun = InventoryType.Pistol)
        {
            // A false tutorialDone leaves the "Tutorial" preference as it is, so the first-run
            // controls dialog can appear. It must be set before the scene loads.
            if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
            Scenes.Register();
            Scenes.MakeGeneric();
            // The mission's gun is replaced before the mission is stored as the selected one, so
            // the scene finds the requested gun when it loads.
            MissionDetail.Mission mission = Scenes.Mission(no);
            mission.Gun = gun;
            Generic.Instance.gameData.SelectedMission = mission;
            // SceneManager.LoadScene finishes only on a later frame. Three frames pass before
            // GameController.Instance is read so that the new scene's objects exist.
            SceneManager.LoadScene("Gameplay");
            Host.RunFrames(3);
            return GameController.Instance;
        }

        /// <summary>
        /// Searched again on every access. It always returns the GamePlayUI of the scene that is
        /// loaded at that moment.
        /// </summary>
        internal static GamePlayUI UI => UnityEngine.Object.FindObjectOfType<GamePlayUI>();

        /// <summary>
        /// The panel is the child named after the enum value plus "UI", so MissionFail looks up
        /// "MissionFailUI". A missing child makes Find return null, and reading gameObject then
        /// throws.
        /// </summary>
        internal static GameObject Panel(GamePlayUI.Type type) => UI.transform.Find(type + "UI").gameObject;

        /// <summary>Presses a touch button for <paramref name="frames"/> frames.</summary>
        internal static void Tap(string button, int frames = 1)
        {
            // The button stays down for the given number of frames, so a two-frame Tap lets
            // components that read the held state react.
            SetButtonDown(button);
            Host.RunFrames(frames);
            SetButtonUp(button);
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test. Releasing every button a test may leave held,
            // and zeroing both movement axes, keeps the static input state from carrying into the
            // next test.
            foreach (string button in new[] { "Fire1", "Melee", "ToggleMovement", "Climb" }) SetButtonUp(button);
            SetAxis("Vertical", 0f);
            SetAxis("Horizontal", 0f);
        }

        #region Start

        [Fact]
        public void FirstRunShowsTheControlsTutorialUntilAShoulderIsChosen()
        {
            // Passing tutorialDone false keeps the stored tutorial flag, so the controls dialog is
            // expected to be open at start.
            GameController gc = Play(tutorialDone: false);
            GameObject controls = UI.Get<CanvasRenderer>("controlsDialog").gameObject;
            Assert.True(controls.activeSelf);

            // SwitchShoulder(false) should both close the dialog and record the tutorial as done.
            // The Left shoulder and a Tutorial value of 1 are what the following asserts expect.
            UI.SwitchShoulder(false);

            Assert.False(controls.activeSelf);
            Assert.Equal(CameraRig.Shoulder.Left, gc.mainCamera.GetComponent<CameraRig>().shoulder);
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void LaterRunsOfferTheMissionGunAndClosingOpensTheInventory()
        {
            GameController gc = Play(2, gun: InventoryType.AR);
            Assert.False(UI.Get<CanvasRenderer>("controlsDialog").gameObject.activeSelf);
            Assert.True(gc.cPurchase.gameObject.activeSelf);
            Assert.Equal("AR", gc.cPurchase.Get<Text>("Name").text);
            // A time scale of 0 shows the game is paused while the gun offer is open. It should be
            // back to 1 once the offer is declined.
            Assert.Equal(0f, Time.timeScale);

            // Accepting the offer must not mark the AR as purchased. Declining afterwards closes
            // the offer and opens the player inventory.
            gc.cPurchase.PositveButtonClick();
            Assert.False(Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AR).purchased);
            gc.cPurchase.NegativeButtonClick();

            Assert.Equal(1f, Time.timeScale);
            Assert.False(gc.cPurchase.gameObject.activeSelf);
            Assert.True(InventorySystem.Instance.Get<GameObject>("playerInventory").activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Controls

        [Fact]
        public void TouchControlsMoveSprintAimFireZoomAndSwitchWeapons()
        {
            GameController gc = Play();
            GameObject player = gc.mainPlayer;
            AnimStates states = player.GetComponent<AnimStates>();
            WeaponControl weapons = player.GetComponent<WeaponControl>();
            UIControl ui = player.GetComponent<UIControl>();
            Assert.Equal("30", ui.Ammo.text);

            // Half forward on the Vertical axis should feed a Speed of 0.5 to the Animator without
            // sprinting.
            SetAxis("Vertical", 0.5f);
            Host.Frame();
            Assert.Equal(0.5f, player.GetComponent<Animator>().GetFloat("Speed"));
            Assert.False(states.Sprint);

            Tap("Sprint", 2);
            Assert.True(states.Sprint);
            Assert.True(player.GetComponent<InputControl>().sprintButton.GetChild(0).gameObject.activeSelf);
            Tap("Sprint", 2);
            Assert.False(states.Sprint);

            // Holding Fire1 is expected to aim first and fire only later: Aiming after four
            // frames, Firing only after six.
            SetButtonDown("Fire1");
            Host.RunFrames(4);
            Assert.True(states.Aiming);
            Assert.False(states.Firing);
            Host.RunFrames(2);
            Assert.True(states.Firing);
            SetButtonUp("Fire1");
            Host.Frame();
            Assert.False(states.Aiming || states.Firing);

            Tap("Zoom", 2);
            Assert.True(states.Aiming && states.Zooming);
            Assert.False(ui.Crosshair.gameObject.activeSelf);
            Tap("Zoom");
            Assert.False(states.Zooming);

            // From the starting weapon index, NextWeapon goes to index 2 and then wraps to 0. A
            // third press followed by Melee ends with the knife in hand.
            Tap("NextWeapon");
            Assert.Equal(2, weapons.WeaponIndex);
            Assert.True(weapons.CurrentWeapon.gameObject.activeSelf);
            Tap("NextWeapon");
            Assert.Equal(0, weapons.WeaponIndex);
            Tap("NextWeapon");
            SetButtonDown("Melee");
            Host.Frame();
            Assert.Equal(InventoryType.Knife, weapons.CurrentWeapon.ivType);
            Assert.True(states.Fighting);

            InputControl input = player.GetComponent<InputControl>();
            input.autoFireButton.onClick.Invoke();
            Assert.True(input.AutoFire);
            Assert.Equal("Auto Fire", input.autoFireButton.GetComponentInChildren<Text>().text);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void HoldingToggleMovementSwitchesToRunningOnceAndBackingUpKeepsStaminaAtItsMaximum()
        {
            InputControl input = Play().mainPlayer.GetComponent<InputControl>();
            // Backing up at -0.4 with toggle-run held for one second should double the speed to
            // -0.8 (-0.4 × 2). Stamina stays at its maximum of 100, as the private stamina
            // object's "current" field shows.
            SetAxis("Vertical", -0.4f);
            SetButtonDown("ToggleMovement");
            Host.RunSeconds(1f);

            Assert.True(input.GetComponent<AnimStates>().ToggleRun);
            Assert.Equal(-0.8f, input.GetComponent<AnimStates>().Speed, 3);
            Assert.Equal(100f, input.Get<object>("stamina").Get<float>("current"));
        }

        [Fact]
        public void HealthPackHealsLostHealthAndWhenNoneIsLeftOffersOne()
        {
            GameController gc = Play(2);
            Health health = gc.mainPlayer.GetComponent<Health>();
            Button pack = gc.mainPlayer.GetComponent<InputControl>().Get<Button>("HealthPackButton");
            // The 30 damage is undone by one pack, bringing health back to 100. The pack count
            // then reads "00", so the second press offers health for purchase instead.
            health.TakeDamage(30f);

            pack.onClick.Invoke();
            Assert.Equal(100f, health.health);
            Assert.Equal("00", pack.GetComponentInChildren<Text>().text);
            Assert.Equal("One Health Pack Add", UI.Get<Text>("msgText").text);

            pack.onClick.Invoke();
            Assert.True(gc.cPurchase.gameObject.activeSelf);
            Assert.Equal("Health", gc.cPurchase.Get<Text>("Name").text);
        }

        [Fact]
        public void WallsLaddersLedgesAndHandTargetsDriveThePlayerBody()
        {
            GameObject player = Play().mainPlayer;
            AnimStates states = player.GetComponent<AnimStates>();
            Animator anim = player.GetComponent<Animator>();
            // The wall is placed and sized so the cover check finds it within one frame, and the
            // player enters full cover.
            player.GetComponent<CoverSystemControl>().CastLayer = 1;
            BoxCollider wall = SceneKit.Make<BoxCollider>("Wall");
            wall.transform.position = new Vector3(10f, 0f, 5.3f);
            wall.size = new Vector3(4f, 2f, 0.2f);
            Host.Frame();
            Assert.True(states.InCover);
            Assert.True(anim.GetBool("StartCover") && anim.GetBool("CoverFull"));

            // A large one-frame look turn is applied while in cover. Firing must then be
            // disallowed, and pushing forward leaves cover.
            SetAxis("Mouse X", 180f);
            Host.Frame();
            SetAxis("Mouse X", 0f);
            Host.RunFrames(2);
            Assert.False(states.allowFire);
            SetAxis("Vertical", 1f);
            Host.RunFrames(3);
            Assert.False(states.InCover);
            Assert.True(anim.GetBool("ExitCover"));
            SetAxis("Vertical", 0f);

            Collider body = player.GetComponent<Collider>();
            var bottom = SceneKit.Make<LaddeTriggers>("LadderBottom");
            bottom.Starter = true;
            bottom.LadderPos = SceneKit.Make("LadderPos").transform;
            bottom.LadderPos.position = new Vector3(20f, 0f, 8f);
            // Interact is held for the frame in which the ladder bottom's trigger is stayed on.
            // The player should end at the ladder position (20, 0, 8).
            SetButtonDown("Interact");
            Host.Frame();
            bottom.SendMessage("OnTriggerStay", body);
            SetButtonUp("Interact");
            Host.Frame();
            Assert.Equal(new Vector3(20f, 0f, 8f), player.transform.position);
            // Entering the ladder top trigger is expected to end climbing.
            SceneKit.Make<LaddeTriggers>("LadderTop").SendMessage("OnTriggerEnter", body);
            Assert.False(player.GetComponent<LadderControl>().isClimbing);

            var parkour = player.AddComponent<ParkourDetecter>().Fill();
            parkour.ParkourDetectorJump.rotation = Quaternion.Euler(90f, 0f, 0f);
            // The wall is moved 0.3 units past the ladder position and tagged "Parkour". Climb
            // should then detect a low obstacle and the player should not be falling.
            wall.transform.position = new Vector3(20f, 0f, 8.3f);
            wall.tag = "Parkour";
            SetButtonDown("Climb");
            Host.Frame();
            Assert.True(parkour.PLow && !states.Falling);

            // The IK hand target is the ladder position transform, so the right-hand IK position
            // must equal (20, 0, 8). Turning IK off must drop the hand weight to 0.
            var ik = player.AddComponent<IKControl>();
            ik.ikActive = true;
            ik.rightHandObj = bottom.LadderPos;
            Host.Frame();
            ik.Call("OnAnimatorIK");
            Assert.Equal(new Vector3(20f, 0f, 8f), anim.GetIKPosition(AvatarIKGoal.RightHand));
            ik.ikActive = false;
            ik.Call("OnAnimatorIK");
            Assert.Equal(0f, anim.GetIKPositionWeight(AvatarIKGoal.RightHand));
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Damage and death

        [Fact]
        public void HitsLowerHealthFlashAndPointToTheShooter()
        {
            GameController gc = Play(2);
            Health health = gc.mainPlayer.GetComponent<Health>();
            var shooter = SceneKit.Make("Shooter").transform;
            shooter.position = new Vector3(25f, 0f, 5f);
            // The bot gets a weapon child and stands behind the player. Its hit is expected to
            // show the back indicator, unlike the shooter's hit, which shows the right-side one.
            var bot = SceneKit.Make<Belderix.BattleRoyal.AI>("Bot").Fill();
            SceneKit.Make<Belderix.BattleRoyal.AIWeapon>("Gun", bot.transform).Fill();
            bot.transform.position = new Vector3(21f, 0f, -5f);

            // Two hits of 5 from 100 give 90, shown as "90/100". The first carries no shooter. The
            // second names the shooter transform, which brings up the right-hand indicator.
            health.TakeDamage(5f);
            health.TakeDamage(new Hitmark.Damage { value = 5f, enemyTransfom = shooter });
            Host.Frame();
            Assert.Equal(90f, health.health);
            Assert.Equal("90/100", gc.mainPlayer.GetComponent<UIControl>().Get<ProgressUI>("healthUI").Get<Text>("progressText").text);
            Assert.Equal(health.flashColour, health.Get<Image>("HitEffect").color);
            Assert.NotNull(GameObject.Find("RightHit"));
            Assert.Equal(gc.Info_AI[0].name, bot.Get<HealthBar>("healthBar").Get<Text>("nameText").text);

            // A third hit of 5 from the bot brings health to 85. It swaps the right indicator for
            // the back one and opens the purchase offer. After just over 3 seconds the back
            // indicator and the hit flash are expected to fade.
            health.TakeDamage(new CharacterDB.Damage { value = 5f, enemy = bot });
            Assert.Equal(85f, health.health);
            Assert.Null(GameObject.Find("RightHit"));
            Assert.NotNull(GameObject.Find("BackHit"));
            Assert.True(gc.cPurchase.gameObject.activeSelf);
            gc.cPurchase.NegativeButtonClick();
            Host.RunSeconds(3.1f);
            Assert.Null(GameObject.Find("BackHit"));
            Assert.True(health.Get<Image>("HitEffect").color.a < 0.01f);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DeathCountsDownAndAWatchedVideoRevivesAtTheMissionStart()
        {
            GameController gc = Play(2);
            Health health = gc.mainPlayer.GetComponent<Health>();
            // The player is moved away from the mission start first, so the revive position check
            // at (20, 0, 5) shows a real move back.
            gc.mainPlayer.transform.position = new Vector3(50f, 0f, 50f);
            // 150 damage is more than the player's 100 health. One second after the offer is
            // declined, the death countdown should read "9" and the player should be recorded as
            // dead.
            health.TakeDamage(150f);
            gc.cPurchase.NegativeButtonClick();
            Host.RunSeconds(1f);
            GoingToDie dying = gc.Get<GoingToDie>("goingToDie");
            Assert.True(dying.gameObject.activeSelf);
            Assert.Equal("9", dying.Get<Text>("Timer").text);
            Assert.True(Generic.Instance.gameData.playerInfo.IsDied);

            dying.Get<Button>("watchVideo").onClick.Invoke();
            Host.RunSeconds(1f);

            Assert.False(dying.gameObject.activeSelf);
            Assert.Equal(new Vector3(20f, 0f, 5f), gc.mainPlayer.transform.position);
            Assert.True(health.alive);
            Assert.Equal(100f, health.health);
            Assert.False(Generic.Instance.gameData.playerInfo.IsDied);
            // Ten more seconds pass after the revive to show that the old countdown no longer ends
            // the game.
            Host.RunSeconds(10f);
            Assert.False(gc.Get<bool>("IsGameEnd"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ARevivePackRevivesAndIsSpent()
        {
            // With two revive packs stored, the video button is hidden. The revive button is
            // pressed twice, yet only one pack is spent, leaving 1.
            PlayerPrefs.SetInt("RevivePack", 2);
            GameController gc = Play(2);
            gc.mainPlayer.GetComponent<Health>().TakeDamage(150f);
            gc.cPurchase.NegativeButtonClick();
            Host.Frame();
            GoingToDie dying = gc.Get<GoingToDie>("goingToDie");
            Assert.False(dying.Get<Button>("watchVideo").gameObject.activeSelf);

            dying.Get<Button>("reviveBtn").onClick.Invoke();
            dying.Get<Button>("reviveBtn").onClick.Invoke();
            Host.RunSeconds(1f);

            Assert.Equal(1, Generic.Instance.RevivePack);
            Assert.True(gc.mainPlayer.GetComponent<Health>().alive);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void WhenTheCountdownRunsOutTheMissionFailsAfterAnyRevivePackOffer(int packs)
        {
            // After the 10-second countdown, the revive purchase panel appears only when no packs
            // are stored. Buying there must not add a pack. In both cases the mission-fail panel
            // follows.
            PlayerPrefs.SetInt("RevivePack", packs);
            GameController gc = Play(2);
            gc.mainPlayer.GetComponent<Health>().TakeDamage(150f);
            gc.cPurchase.NegativeButtonClick();
            Host.RunSeconds(10.5f);

            Assert.Equal(packs == 0, gc.rPurchase.gameObject.activeSelf);
            if (packs == 0)
            {
                ReviveItem item = gc.rPurchase.GetComponentInChildren<ReviveItem>();
                Assert.Equal("$0.99", item.Get<Text>("priceText").text);
                item.Buy();
                Assert.Equal(0, Generic.Instance.RevivePack);
                gc.rPurchase.OnBackButtonClick();
            }
            Host.RunSeconds(2f);
            Assert.True(Panel(GamePlayUI.Type.MissionFail).activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AnEnemyKilledLeavesThePlayerRecordedAlive()
        {
            Play();
            Animator model = SceneKit.Make<Animator>("EnemyModel");
            Health enemy = SceneKit.Make<Health>("Enemy");
            // The enemy's brain points at a separate animator, which must get "Dead" once the
            // enemy's 200 damage kills it. The player's own death flag stays false.
            enemy.Add<TDKAI_Brain>().Player = model.gameObject;
            enemy.alive = true;
            Host.Frame();

            enemy.TakeDamage(200f);
            Host.Frame();

            Assert.True(model.GetBool("Dead"));
            Assert.False(Generic.Instance.gameData.playerInfo.IsDied);
        }

        #endregion

        #region Offers

        [Fact]
        public void RunningOutOfStaminaOffersADrinkThatTheVideoGivesAndApplies()
        {
            GameController gc = Play();
            InputControl input = gc.mainPlayer.GetComponent<InputControl>();
            Details drinks = Generic.Instance.ivDetail.getCurrentDetail(InventoryType.Drinks);
            // Set returns the private stamina object, and its current value is set to 0.01. Two
            // frames of running then exhaust it, which takes input away and opens the drinks
            // offer.
            object stamina = input.Get<object>("stamina").Set("current", 0.01f);
            SetAxis("Vertical", 1f);
            Host.RunFrames(2);
            SetAxis("Vertical", 0f);
            Assert.False(input.AssignInput);
            var offer = InstantPurchase.Instance.Get<InstantPurchaseItem>("instantItem");
            Assert.True(offer.gameObject.activeSelf);
            Assert.Equal("Collect Drinks", offer.Get<Text>("title").text);

            // Accepting the drinks offer should restore input, refill stamina to 100, add one
            // drink and start the drink animation.
            offer.PositveButtonClick();
            Host.RunFrames(2);

            Assert.False(offer.gameObject.activeSelf);
            Assert.True(input.AssignInput);
            Assert.Equal(100f, stamina.Get<float>("current"));
            Assert.Equal(1f, drinks.amount);
            Assert.True(gc.mainPlayer.GetComponent<Animator>().GetBool("Drink"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DiscountedItemOfferGoesFromAnUnpaidPurchaseToTheVideoAndUnlockAllStaysUnpaid()
        {
            Play();
            Details awp = Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AWP);
            // The AWP offer starts as a cash "BUY". Declining turns its button into "Watch Video",
            // and accepting that marks the AWP as picked without purchasing it.
            InstantPurchase.Instance.Show(InventoryType.AWP, 0f);
            Host.Frame();
            var offer = InstantPurchase.Instance.Get<InstantPurchaseItem>("instantItem");
            Assert.Equal("BUY", offer.Get<Text>("postiveButtonText").text);

            offer.PositveButtonClick();
            Assert.False(awp.purchased);
            offer.NegativeButtonClick();
            Assert.Equal("Watch Video", offer.Get<Text>("postiveButtonText").text);
            offer.PositveButtonClick();

            Assert.True(awp.picked);
            // PurchaseUnlockAll is expected to leave the AR unpurchased, close the offer and title
            // the message with "AWP".
            offer.PurchaseUnlockAll();
            Assert.False(Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AR).purchased);
            Assert.False(offer.gameObject.activeSelf);
            Assert.Equal("AWP", UI.Get<Text>("msgTitle").text);
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(100, "Not enough cash", false)]
        [InlineData(1000, "Amount 01", true)]
        public void DecliningTheVideoOffersTheSelectedItemForCash(int cash, string message, bool bought)
        {
            PlayerPrefs.SetInt("GameCash", cash);
            GameController gc = Play(2, gun: InventoryType.AR);
            // The mission gun offer is declined before the AR offer is shown, so only the instant
            // offer is open when its negative button leads to the inventory's cash buy button.
            gc.cPurchase.NegativeButtonClick();
            InstantPurchase.Instance.Show(InventoryType.AR, 0f);
            Host.Frame();
            InstantPurchase.Instance.Get<InstantPurchaseItem>("instantItem").NegativeButtonClick();
            Button buy = InventorySystem.Instance.SelectedInventory.Get<Button>("buyCashButton");
            Assert.True(buy.gameObject.activeSelf);

            buy.onClick.Invoke();

            Assert.Equal(message, UI.Get<Text>("msgText").text);
            Assert.Equal(bought, Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AR).purchased);
            // With 100 cash the buy fails and the cash stays at 100. With 1000 the AR is bought
            // and 500 remains, so the purchase takes 500.
            Assert.Equal(bought ? 500 : 100, Generic.Instance.Cash);
        }

        #endregion
    }
}

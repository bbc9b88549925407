using System;
using Belderix;
using Belderix.Enum;
using Belderix.Inventory;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Game.Tests
{
    /// <summary>Career mode from the gameplay scene: start, controls, damage, mission end, pause.</summary>
    public class CareerTests : GameTest, IDisposable
    {
        private static readonly string[] Buttons = { "Fire1", "Sprint", "Zoom", "NextWeapon", "Melee", "ToggleMovement", "Interact", "Jump", "Climb" };

        /// <summary>Loads career mission <paramref name="no"/> (its gun <paramref name="gun"/>), after the tutorial unless asked.</summary>
        internal static GameController Play(int no = 1, bool tutorialDone = true, InventoryType gun = InventoryType.Pistol)
        {
            if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
            Scenes.Register();
            Scenes.MakeGeneric();
            MissionDetail.Mission mission = Scenes.Mission(no);
            mission.Gun = gun;
            Generic.Instance.gameData.SelectedMission = mission;
            SceneManager.LoadScene("Gameplay");
            Host.RunFrames(3);
            return GameController.Instance;
        }

        internal static GamePlayUI UI => UnityEngine.Object.FindObjectOfType<GamePlayUI>();

        internal static GameObject Panel(GamePlayUI.Type type) => UI.transform.Find(type + "UI").gameObject;

        public void Dispose()
        {
            foreach (string button in Buttons) CrossPlatformInputManager.SetButtonUp(button);
            CrossPlatformInputManager.SetAxis("Vertical", 0f);
            CrossPlatformInputManager.SetAxis("Horizontal", 0f);
        }

        #region Start

        [Fact]
        public void FirstRunShowsTheControlsTutorialUntilAShoulderIsChosen()
        {
            GameController gc = Play(tutorialDone: false);
            GameObject controls = UI.Get<CanvasRenderer>("controlsDialog").gameObject;
            Assert.True(controls.activeSelf);
            Assert.False(gc.cPurchase.gameObject.activeSelf);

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
            Assert.Equal(0f, Time.timeScale);

            gc.cPurchase.PositveButtonClick();
            Assert.False(Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AR).purchased);
            gc.cPurchase.NegativeButtonClick();

            Assert.Equal(1f, Time.timeScale);
            Assert.False(gc.cPurchase.gameObject.activeSelf);
            Assert.True(InventorySystem.Instance.Get<GameObject>("playerInventory").activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        #endregion
    }
}

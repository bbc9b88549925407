/*
 * Drives career missions to their end panels and to the pause menu through Play, Panel, UI and
 * Host, then checks several things: the panel texts, the cash and XP held on Generic.Instance, the
 * unlocked-mission pref, Time.timeScale and the scene that gets loaded. Each test ends by
 * asserting that Host recorded no exception, so an error raised inside a button handler fails the
 * test even when every other assertion holds.
 */
using Belderix;
using Belderix.GamePlay;
using Belderix.Missions;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.CareerTests;

namespace Game.Tests
{
    /// <summary>The end of a career mission and the pause menu: results, rewards and their buttons.</summary>
    public class MissionEndTests : GameTest
    {
        /// <summary>
        /// Reads the text of the Text component held in the panel's field of that name, through the
        /// Get helper.
        /// </summary>
        private static string TextOf(Component panel, string field) => panel.Get<Text>(field).text;

        [Fact]
        public void KillingTheTargetCompletesTheMissionPaysOnceUnlocksTheNextAndDoublesTheCashOnceForAVideo()
        {
            GameController gc = Play();
            int cash = Generic.Instance.Cash, xp = Generic.Instance.Xp;
            // Five kills fill the 5/5 counter, and the six seconds that follow let the completion
            // panel come up before its texts are read.
            for (int i = 0; i < 5; i++) gc.Get<MissionHandler>("missionHandler").EnemyKilled();
            Assert.Equal("5/5", UI.Get<ProgressUI>("enemyKill").Get<Text>("progressText").text);
            Host.RunSeconds(6f);

            var done = Panel(GamePlayUI.Type.MissionComplete).GetComponent<MissionCompleted>();
            // The five fields are read in this order and joined with spaces, so one assertion
            // checks mission 01, 05 enemies, 100 XP, 500 cash and a 600 bonus.
            Assert.Equal("01 05 100 500 600", string.Join(" ", System.Array.ConvertAll(new[] { "missionNO", "totalEnemies", "xp", "cash", "bonusCash" }, n => TextOf(done, n))));
            // 500 cash plus the 600 bonus gives the 1100 that is paid out.
            Assert.Equal(cash + 1100, Generic.Instance.Cash);
            Assert.Equal(xp + 100, Generic.Instance.Xp);
            Assert.Equal(2, PlayerPrefs.GetInt("UnlockedMission"));
            // Another six seconds show the payment is made only once: cash stays at +1100 while
            // the stopped time scale holds the panel.
            Host.RunSeconds(6f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(cash + 1100, Generic.Instance.Cash);

            Button twice = done.Get<Button>("doubleReward");
            // Double reward first opens a confirm box titled Double Reward, and only its positive
            // button pays. That adds the 500 cash again, so the total reaches +1600 and the panel
            // shows 1000; box and button then hide, so the bonus cannot be taken twice.
            twice.onClick.Invoke();
            Assert.Equal("Double Reward", TextOf(gc.gameBox, "titleText"));
            gc.gameBox.Get<Button>("positiveButton").onClick.Invoke();
            Assert.Equal(cash + 1600, Generic.Instance.Cash);
            Assert.Equal("1000", TextOf(done, "cash"));
            Assert.False(gc.gameBox.gameObject.activeSelf);
            Assert.False(twice.gameObject.activeSelf);
            Assert.DoesNotContain(Host.Log, line => line.StartsWith("[Error]"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AFailedMissionShowsItsResults()
        {
            // Mission 2 is played so the failed panel's number reads 02, and so the
            // unlocked-mission pref, read with 1 as its default, can be seen not to advance.
            GameController gc = Play(2);
            int cash = Generic.Instance.Cash;
            gc.OnMissionFailed();
            Host.RunSeconds(5f);

            var failed = Panel(GamePlayUI.Type.MissionFail).GetComponent<MissionFailed>();
            Assert.Equal("02", TextOf(failed, "missionNO"));
            Assert.Equal("05", TextOf(failed, "totalEnemies"));
            Assert.Equal("05:00", TextOf(failed, "time"));
            Assert.Equal("00:03", TextOf(failed, "completionTime"));
            // Ten more seconds with time stopped check that failing pays nothing later.
            Host.RunSeconds(10f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(cash, Generic.Instance.Cash);
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedMission", 1));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void PauseStopsTimeSwitchesSoundAndResumeReturnsToThePlayerWithTheNewSensitivity()
        {
            GameController gc = Play();
            var paused = Panel(GamePlayUI.Type.GamePaused).GetComponent<Paused>();
            // Raising the slider's maximum first keeps the 2.5 set below from being clamped to
            // Unity's slider range.
            paused.Get<Slider>("sensitivitySlider").maxValue = 4f;
            // Two rounds show that pausing still works after a resume.
            for (int round = 0; round < 2; round++)
            {
                Panel(GamePlayUI.Type.Player).transform.Find("PauseButton").GetComponent<Button>().onClick.Invoke();
                Host.RunSeconds(0.5f);
                Assert.Equal(0f, Time.timeScale);
                Assert.False(AudioListener.pause);
                paused.Get<Slider>("sensitivitySlider").value = 2.5f;
                paused.OnSensitivityValueChanged();
                // The sound button toggles AudioListener.pause, so pressing it twice leaves sound
                // on for the next round.
                paused.OnSoundButtonClick();
                Assert.True(AudioListener.pause);
                paused.OnSoundButtonClick();

                paused.Get<Button>("resumeButton").onClick.Invoke();

                Assert.Equal(1f, Time.timeScale);
                Assert.False(Panel(GamePlayUI.Type.GamePaused).activeSelf);
                Assert.True(Panel(GamePlayUI.Type.Player).activeSelf);
            }
            // The camera rig's sensitivity takes on the slider value once resume hands control
            // back to the player.
            Assert.Equal(2.5f, gc.mainCamera.GetComponent<CameraRig>().Get<float>("sensitivity"));
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(GamePlayUI.Type.MissionComplete, "homeButton", "MainMenu")]
        [InlineData(GamePlayUI.Type.MissionComplete, "replayButton", "Gameplay")]
        [InlineData(GamePlayUI.Type.MissionFail, "homeButton", "MainMenu")]
        [InlineData(GamePlayUI.Type.MissionFail, "replayButton", "Gameplay")]
        [InlineData(GamePlayUI.Type.GamePaused, "homeButton", "MainMenu")]
        [InlineData(GamePlayUI.Type.GamePaused, "replayButton", "Gameplay")]
        public void EndAndPauseButtonsLoadTheirScene(GamePlayUI.Type panel, string button, string scene)
        {
            Play();
            GamePlayUI ui = UI;
            // The panel is shown directly, so home and replay are checked from each of the three
            // panels without playing to a mission's end.
            ui.ActiveUI(panel);
            Host.RunSeconds(1f);

            Panel(panel).transform.Find(button).GetComponent<Button>().onClick.Invoke();
            Host.Frame();

            Assert.Equal(scene, Host.ActiveScene);
            // A destroyed Unity object compares as false, so this asserts that the old scene's UI
            // went away with the scene load. timeScale must be back at 1 even when leaving a
            // paused panel.
            Assert.False(ui);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Host.Exceptions);
        }
    }
}

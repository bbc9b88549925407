/*
 * Loads the Gameplay and MainMenu scenes by name after Scenes.Register, steps the host a set
 * number of frames or seconds, then checks what the start-up built. The tests cover a mission
 * start, a battle royale lobby, and a menu click that switches scenes. Every test ends by
 * asserting that the host logged no exceptions.
 */
using Belderix;
using Belderix.Enum;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: each scene the game loads by name comes up through the game's own start-up.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void GameplayStartsCareerMissionOne()
        {
            // Registers the scenes before the load, so LoadScene can find them by name.
            Scenes.Register();
            SceneManager.LoadScene("Gameplay");
            Host.RunFrames(5);

            GameController gc = GameController.Instance;
            Assert.True(gc.IsMissionMode);
            Assert.Equal(1, gc.missionNo);
            // Mission 1 is expected to place the player at this spawn point.
            Assert.Equal(new Vector3(10f, 0f, 5f), gc.mainPlayer.transform.position);
            Assert.True(GameObject.Find("PlayerUI").activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void GameplayBattleStartsTheLobby()
        {
            Scenes.StartType = GameType.BattleRoyal;
            Scenes.Register();
            SceneManager.LoadScene("Gameplay");
            // The type is reset right after LoadScene, so the lobby start must already have read
            // it. This also keeps later tests on the mission default.
            Scenes.StartType = GameType.Mission;
            Host.RunSeconds(3f);

            Assert.True(GameObject.Find("LobbyUI").activeSelf);
            // After three seconds the lobby is expected to hold five AI entries.
            Assert.Equal(5, GameController.Instance.Info_AI.Count);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void MenuMissionClickLoadsGameplay()
        {
            Scenes.Register();
            SceneManager.LoadScene("MainMenu");
            Host.RunFrames(5);
            // The third Text under the button reads "SELECT" for an unlocked mission.
            Assert.Equal("SELECT", GameObject.Find("Mission 1").GetComponentsInChildren<Text>()[2].text);

            GameObject.Find("Mission 1").GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(5);

            Assert.Equal("Gameplay", Host.ActiveScene);
            Assert.Equal(1, Generic.Instance.gameData.SelectedMission.No);
            Assert.Empty(Host.Exceptions);
        }
    }
}

/*
 * Plays the Gameplay scene in battle-royale mode frame by frame through Host and checks the lobby,
 * the sky-dive, the fight against the bots and the end screen. Each test starts with LoadBattle,
 * then moves the clock with Host.RunSeconds or Host.Frame and reads members by name through Get.
 * The helpers build on each other: WinBattle calls StartBattle, which calls Dive, so each stage
 * expects the lobby to have been loaded first. Most tests end by asserting that Host.Exceptions is
 * empty, so an exception thrown by game code during the simulated frames fails the test.
 */
using System.Collections.Generic;
using System.Linq;
using Belderix;
using Belderix.BattleRoyal;
using Belderix.Enum;
using Belderix.Missions;
using Belderix.SkyDiver;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Game.Tests
{
    /// <summary>Battle royale: the lobby, the sky-dive, the battle and its end screen.</summary>
    public class BattleTests : GameTest
    {
        #region Helpers

        /// <summary>
        /// Each shortcut is an expression-bodied property and is looked up again on every use, so
        /// after Replay reloads the scene they reach the new objects.
        /// </summary>
        private static GameController Gc => GameController.Instance;
        private static CharacterDB.Info Player => Generic.Instance.gameData.playerInfo;
        private static BattleMission Battle => Gc.Get<BattleMission>("battleMissionHandler");
        private static GamePlayUI Ui => Gc.Get<GamePlayUI>("gameplayUI");
        /// <summary>
        /// Re-reads the children of the enemy object each time, so the count grows as backups join:
        /// 3 after landing, 4 after the first kill and 6 at the end.
        /// </summary>
        private static AI[] Bots => Battle.Get<GameObject>("enemy").GetComponentsInChildren<AI>();
        private static GameEnd End => Ui.transform.Find("GameEndUI").GetComponent<GameEnd>();
        private static bool Shown(string panel) => GameObject.Find(panel) != null;

        /// <summary>Loads the Gameplay scene in battle-royale mode: the lobby starts.</summary>
        private static void LoadBattle()
        {
            // StartType is set before Register and the load, then put back to Mission right after,
            // so that later loads in other tests start in the default mode.
            Scenes.StartType = GameType.BattleRoyal;
            Scenes.Register();
            SceneManager.LoadScene("Gameplay");
            Scenes.StartType = GameType.Mission;
        }

        /// <summary>Waits out the lobby: the player has jumped.</summary>
        private static SkyDiverUI Dive()
        {
            // Twenty seconds cover the whole lobby countdown: the timer reads 00 : 17 after 3 s,
            // and the first test sees the free fall after 3 + 17 s.
            Host.RunSeconds(20f);
            return Object.FindObjectOfType<SkyDiverUI>();
        }

        /// <summary>
        /// Skips the sky-dive: the battle is on. The player is invincible, so no offer on his health
        /// pauses the battle while the bots fire at him.
        /// </summary>
        private static void StartBattle()
        {
            Dive().OnSkipButtonClick();
            Gc.mainPlayer.GetComponent<Health>().Invincible = true;
            Host.RunSeconds(1.5f);
        }

        private static void Hit(AI bot, float value, CharacterDB.Info killer = null)
        {
            // The damage comes from the AR and is credited to the player unless another killer is
            // passed.
            bot.TakeDamage(new CharacterDB.Damage { value = value, info = killer ?? Player, weapon = InventoryType.AR });
        }

        private static string[] Texts(Component root) => root.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        /// <summary>Kills every bot, the backups included: the player wins and the end screen counts down.</summary>
        private static void WinBattle()
        {
            StartBattle();
            // The condition re-queries Bots on every pass, so backups called in by earlier kills
            // are hit as well; 100 damage kills a bot in one hit, as the kill loop in the battle
            // test shows.
            while (Bots.Any(b => b.Get<bool>("alive")))
            {
                Hit(Bots.First(b => b.Get<bool>("alive")), 100f);
                Host.Frame();
            }
        }

        #endregion

        #region Jobs

        [Fact]
        public void LobbyFillsWithFlaggedPlayersAndFadesIntoTheSkyDive()
        {
            LoadBattle();
            Host.RunSeconds(3f);

            PlayerLobby lobby = Object.FindObjectOfType<PlayerLobby>();
            Assert.True(Shown("LobbyUI"));
            Assert.Equal("00 : 17", lobby.Get<Text>("timerText").text);
            // Inactive flags are included, so the whole list can be compared with Gc.Info_AI: each
            // flag shows the name and sprite of the entry at the same index.
            AIFlag[] flags = lobby.Get<Transform>("listOf").GetComponentsInChildren<AIFlag>(true);
            Assert.Equal(Gc.Info_AI.Select(i => i.name), flags.Select(f => f.Get<Text>("nameText").text));
            Assert.Equal(Gc.Info_AI.Select(i => i.flag), flags.Select(f => f.Get<Image>("flagImage").sprite));
            string[] joined = Texts(Ui.Get<CanvasRenderer>("joinedGroup"));
            Assert.NotEmpty(joined);
            // The joined group lists exactly the names of the active flags, in any order.
            Assert.Equal(flags.Where(f => f.gameObject.activeInHierarchy).Select(f => f.Get<Text>("nameText").text).OrderBy(n => n), joined.OrderBy(n => n));

            Host.RunSeconds(17f);

            Assert.False(lobby.gameObject.activeSelf);
            Assert.True(Shown("SkyDiverUI"));
            Assert.Equal(SkyDiver.States.FreeFall, Gc.skyDiver.currentState);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ParachuteLandingHandsControlToThePlayerAndStartsTheBattle()
        {
            LoadBattle();
            SkyDiverUI ui = Dive();
            SkyDiver diver = Gc.skyDiver;
            var elements = ui.Get<SkyDiverUI.UIElements>("uiElements");
            Assert.True(diver.GetComponent<Animator>().GetBool("Jump"));
            Assert.True(elements.parachuteButton.activeSelf);
            Assert.False(Gc.mainPlayer.activeSelf);

            ui.OnParachuteButtonClick();
            // Holding the horizontal axis at 1 for 2 s under the parachute turns the diver, so his
            // yaw ends up between 1 and 90 degrees.
            CrossPlatformInputManager.SetAxis("Horizontal", 1f);
            Host.RunSeconds(2f);
            CrossPlatformInputManager.SetAxis("Horizontal", 0f);

            Assert.Equal(SkyDiver.States.Parachute, diver.currentState);
            Assert.True(diver.Get<Transform>("parachute").gameObject.activeSelf);
            Assert.True(elements.inputControls[0].activeSelf);
            Assert.InRange(diver.transform.eulerAngles.y, 1f, 90f);

            Host.RunSeconds(25f);

            Assert.True(Shown("PlayerUI"));
            Assert.False(diver.transform.parent.gameObject.activeSelf);
            Assert.True(Gc.mainPlayer.activeSelf);
            Assert.True(Gc.Get<bool>("IsAlertEnemy"));
            Assert.Equal(3, Bots.Length);
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_SkyDiver"));
            Assert.False(Player.IsDied);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void BattleCountsKillsCallsBackupsAndIsWonWhenNoneIsLeft()
        {
            LoadBattle();
            StartBattle();
            // Six are counted alive while only three bots exist so far; backups bring the bots to
            // six by the end.
            Assert.Equal("06", Ui.Get<Text>("pvpAlive").text);
            AI first = Bots[0];

            // 60 damage leaves the bot alive and three such hits kill it, so its health lies above
            // 60 and at most 180.
            Hit(first, 60f);
            Assert.Equal("06", Ui.Get<Text>("pvpAlive").text);
            Hit(first, 60f);
            Hit(first, 60f);

            Assert.Equal("01", Ui.Get<Text>("pvpKilled").text);
            Assert.Equal("05", Ui.Get<Text>("pvpAlive").text);
            Assert.Equal(new[] { "Player", first.Get<CharacterDB.Info>("info").name }, Texts(Ui.Get<CanvasRenderer>("killedUIGroup")));
            // The first kill calls one backup in at once, placed at (10, 0, -20).
            Assert.Equal(4, Bots.Length);
            Assert.Equal(new Vector3(10f, 0f, -20f), Bots[3].transform.position);

            // Kills 2 to 6 bring the total to the six first counted alive, which ends the battle
            // in a win.
            for (int kill = 2; kill <= 6; kill++)
            {
                Host.Frame();
                Hit(Bots.First(b => b.Get<bool>("alive")), 100f);
            }

            Assert.Equal(6, Bots.Length);
            Assert.Equal(6, Player.Kill);
            Assert.True(Shown("GameEndUI"));
            Assert.False(Ui.Get<GameObject>("Killed_ALive").activeSelf);
            Assert.Contains("Analytics event: Win", Host.Log);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void BotsAimAtThePlayerAndReloadAnEmptyClip()
        {
            LoadBattle();
            StartBattle();
            AI bot = Bots[0];
            AIWeapon gun = bot.GetComponentInChildren<AIWeapon>();
            // A fast fire rate empties the clip within the test; the ranges below put a full clip
            // at up to 30 rounds.
            gun.fireRate = 0.05f;
            Host.RunSeconds(0.5f);

            Vector3 chest = Gc.mainPlayer.transform.position + Vector3.up * 1.3f;
            Assert.Same(Gc.mainPlayer.transform, bot.Target);
            Assert.True(Vector3.Angle(gun.BulletSpawner.forward, chest - gun.BulletSpawner.position) < 0.1f);
            Assert.InRange(gun.AmmoLeft, 1, 29);
            Assert.True(Gc.mainPlayer.GetComponent<Health>().health < 300f);

            // Up to 100 frames are allowed for the last shots; the Reload flag is checked one
            // frame after the clip runs empty.
            for (int frame = 0; frame < 100 && gun.AmmoLeft > 0; frame++) Host.Frame();
            Assert.Equal(0, gun.AmmoLeft);
            Host.Frame();
            Assert.True(bot.GetComponent<Animator>().GetBool("Reload"));

            Host.RunSeconds(2.5f);
            Assert.InRange(gun.AmmoLeft, 25, 30);
            Assert.Equal(2, gun.megazine);

            // With invincibility off, 300 damage is dealt; once the offer is declined the bot
            // drops its target, and after the watchVideo button runs it aims at the player again.
            Health health = Gc.mainPlayer.GetComponent<Health>();
            health.Invincible = false;
            health.TakeDamage(300f);
            Gc.cPurchase.NegativeButtonClick();
            Host.RunSeconds(1f);
            Assert.Null(bot.Target);
            Gc.Get<GoingToDie>("goingToDie").Get<Button>("watchVideo").onClick.Invoke();
            Host.RunSeconds(1f);
            Assert.Same(Gc.mainPlayer.transform, bot.Target);
            Assert.True(health.health < 300f);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void BotShotByThePlayersGunIsHisKill()
        {
            LoadBattle();
            StartBattle();
            AI bot = Bots[0];
            // The bot is put 5 units straight ahead of the camera, so holding Fire1 for 2 s hits
            // it.
            bot.transform.position = Gc.mainPlayer.transform.position + Gc.mainCamera.GetComponentInChildren<Camera>().transform.forward * 5f;

            CrossPlatformInputManager.SetButtonDown("Fire1");
            Host.RunSeconds(2f);
            CrossPlatformInputManager.SetButtonUp("Fire1");

            Assert.Equal(new[] { "Player", bot.Get<CharacterDB.Info>("info").name }, Texts(Ui.Get<CanvasRenderer>("killedUIGroup")));
            Assert.Equal(1, Player.Kill);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void MinimapShowsEnemiesAndFreezesTheBattleUntilClosed()
        {
            LoadBattle();
            StartBattle();
            bl_MiniMapItem[] icons = Bots.Select(b => b.GetComponent<bl_MiniMapItem>()).ToArray();
            // Only bot 0 touches the player's trigger, so after the map closes only its icon stays
            // enabled.
            Battle.playerTrigger.SendMessage("OnTriggerEnter", Bots[0].GetComponent<Collider>());

            Battle.ShowEnemyMap(true);
            Assert.All(icons, icon => Assert.True(icon.enabled));
            // After 1.1 s with the map open, timeScale is 0: the battle is frozen.
            Host.RunSeconds(1.1f);
            Assert.Equal(0f, Time.timeScale);

            Battle.ShowEnemyMap(false);
            Assert.Equal(new[] { true, false, false }, icons.Select(icon => icon.enabled));
            Assert.Equal(1f, Time.timeScale);

            // Closing after only 0.5 s must still leave timeScale at 1 a second later.
            Battle.ShowEnemyMap(true);
            Host.RunSeconds(0.5f);
            Battle.ShowEnemyMap(false);
            Host.RunSeconds(1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void WinnerIsChampionRankedFirstRewardedAndPostedToTheLeaderboard()
        {
            LoadBattle();
            WinBattle();
            Host.RunSeconds(4f);

            var summary = End.Get<GameEnd.Summary>("summary");
            Assert.Equal("CHAMPION", summary.Tag.text);
            Assert.Equal("#01", summary.Rank.text);
            Assert.Equal(new[] { "Player", "06", "01", "400", "ALIVE" }, Texts(End.Get<List<GameEndPlayer>>("players")[0]).Take(5));
            Assert.Equal("DEAD", Texts(End.Get<List<GameEndPlayer>>("players")[1])[4]);
            Assert.Equal(new List<int> { 6 }, LeaderBoardManager.Instance.postedScores["LEADERBOARD_ID_PLACEHOLDER"]);
            Assert.Equal(600, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal(105, PlayerPrefs.GetInt("GameXP"));
            Assert.Equal(2, PlayerPrefs.GetInt("BattleMission"));
            // The end screen keeps timeScale at 0; Home loads MainMenu within two frames and sets
            // the clock back to 1.
            Assert.Equal(0f, Time.timeScale);

            End.Home.onClick.Invoke();
            Host.RunFrames(2);
            Assert.Equal("MainMenu", Host.ActiveScene);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(true, "PlayerUI", "Analytics event: SkyDiver_Skip")]
        [InlineData(false, "GameEndUI", "Analytics event: Death_Not_Open_Parachute")]
        public void SkippingDropsThePlayerIntoTheBattleAndLandingWithoutParachuteEndsTheRound(bool skip, string panel, string logged)
        {
            LoadBattle();
            SkyDiverUI ui = Dive();
            // Without a skip the parachute is never opened, so 7 s after the jump the player hits
            // the ground and dies.
            if (skip) ui.OnSkipButtonClick();
            Host.RunSeconds(7f);

            Assert.True(Shown(panel));
            Assert.Contains(logged, Host.Log);
            Assert.Equal(!skip, Player.IsDied);
            Assert.Equal(skip, Gc.mainPlayer.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        #endregion

        #region Rules

        [Fact]
        public void ReplayAfterDyingStartsARoundWithThePlayerAliveAndWithoutKills()
        {
            LoadBattle();
            WinBattle();
            Host.RunSeconds(4f);
            // The first replay starts a new round; left in free fall for 8 s, the player dies, as
            // in the theory above.
            End.Replay.onClick.Invoke();
            Host.RunFrames(2);
            Dive();
            Host.RunSeconds(8f);
            Assert.True(Player.IsDied);

            // Replaying from that death reloads Gameplay at the lobby; the second win still shows
            // 06 kills and rank 01, so the kills and death of the previous round were reset.
            End.Replay.onClick.Invoke();
            Host.RunFrames(2);
            Assert.Equal("Gameplay", Host.ActiveScene);
            Assert.True(Shown("LobbyUI"));
            WinBattle();
            Host.RunSeconds(4f);

            Assert.Equal(new[] { "Player", "06", "01", "400", "ALIVE" }, Texts(End.Get<List<GameEndPlayer>>("players")[0]).Take(5));
            Assert.Empty(Host.Exceptions);
        }

        [Theory]
        [InlineData(3, false, 1, 1, "CHAMPION", 600, 2)]
        [InlineData(1, false, 1, 2, "ELIMINATED", 600, 2)]
        [InlineData(1, false, 3, 2, "ELIMINATED", 600, 3)]
        [InlineData(6, true, 1, 3, "ELIMINATED", 100, 1)]
        [InlineData(1, true, 1, 4, "ELIMINATED", 100, 1)]
        public void EndRanksTheAliveByKillsAboveTheDeadAndRewardsTheTopTwo(int kills, bool died, int progress, int rank, string tag, int cash, int newProgress)
        {
            // Alive entrants rank by kills: with 3 the player leads alive2 (2) and alive0 (0) and
            // is first; with 1 he falls behind alive2 to second. The dead rank below them, also by
            // kills: with 6 he beats dead5 for third, with 1 he is fourth. Cash reads 600 for
            // ranks 1 and 2 and 100 below them; progress 1 becomes 2 for the top two, 3 stays 3,
            // and it stays 1 for ranks 3 and 4.
            PlayerPrefs.SetInt("BattleMission", progress);
            LoadBattle();
            // One frame lets the scene start before the bot list is replaced; OnMissionFailed then
            // opens the end screen straight away.
            Host.Frame();
            Gc.Info_AI = new List<CharacterDB.Info>
            {
                new CharacterDB.Info { name = "dead5", Kill = 5, IsDied = true },
                new CharacterDB.Info { name = "alive0", Kill = 0 },
                new CharacterDB.Info { name = "alive2", Kill = 2 },
            };
            Player.Kill = kills;
            Player.IsDied = died;

            Gc.OnMissionFailed();
            Host.Frame();

            var summary = End.Get<GameEnd.Summary>("summary");
            Assert.Equal("#0" + rank, summary.Rank.text);
            Assert.Equal(tag, summary.Tag.text);
            Assert.Equal(cash, Generic.Instance.Cash);
            Assert.Equal(newProgress, Generic.Instance.gameData.BattleMission);
            Assert.Equal(new List<int> { kills }, LeaderBoardManager.Instance.postedScores["LEADERBOARD_ID_PLACEHOLDER"]);
        }

        [Theory]
        [InlineData(0, new[] { 1, 2, 3, 4, 6 })]
        [InlineData(2, new[] { 1, 2, 3, 4, 5, 6 })]
        public void EndDetailGivesEachEntrantARowAndThePlayerTheLastRowWhenRankedBelow(int extraRows, int[] ranks)
        {
            LoadBattle();
            Host.Frame();
            List<GameEndPlayer> rows = End.Get<List<GameEndPlayer>>("players");
            // Each clone of the first row goes under the same parent, giving the end screen one
            // more row.
            for (int i = 0; i < extraRows; i++) rows.Add(Object.Instantiate(rows[0], rows[0].transform.parent));
            Dive();
            Host.RunSeconds(10f);

            GameEndPlayer[] shown = rows.Where(r => r.gameObject.activeSelf).ToArray();
            // The player dies in free fall and ranks sixth of six. With the 5 rows on the screen,
            // the top four fill the first rows and the player's rank 6 takes the last one; with 7
            // rows, the 6 entrants fill rows 1 to 6 and the seventh stays hidden.
            Assert.Equal(ranks.Select(r => r.ToString("00")), shown.Select(r => Texts(r)[2]));
            Assert.Equal(new[] { "Player", "DEAD" }, new[] { Texts(shown.Last())[0], Texts(shown.Last())[4] });
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void KillsByOthersLowerTheAliveCountButNotThePlayersKills()
        {
            LoadBattle();
            StartBattle();
            CharacterDB.Info killer = Bots[1].Get<CharacterDB.Info>("info");

            // One bot kills another: the kill is credited to the killer, the alive count drops
            // from 06 to 05, and the player's kill counter stays at 00.
            Hit(Bots[0], 100f, killer);

            Assert.Equal("00", Ui.Get<Text>("pvpKilled").text);
            Assert.Equal("05", Ui.Get<Text>("pvpAlive").text);
            Assert.Equal(1, killer.Kill);
            Assert.Equal(0, Player.Kill);
            Assert.Equal(new[] { killer.name, Bots[0].Get<CharacterDB.Info>("info").name }, Texts(Ui.Get<CanvasRenderer>("killedUIGroup")));
        }

        #endregion
    }
}

/*
 * Runs the end-of-match screen in two stages. Start wires the buttons and shows the summary panel,
 * then SetSummary ranks the player by kills, fills the banner, reports ad and leaderboard events,
 * and grants mission rewards to the top two. Meanwhile Counter counts down two seconds on the
 * Continue button and then starts SetEndDetail, which swaps to the detail panel and animates one
 * row per ranked entry before freezing time. The home and replay buttons restore the time scale
 * before loading another scene.
 */
using UnityEngine;
using Belderix;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Collections;
namespace Belderix.BattleRoyal
{
    public class GameEnd : MonoBehaviour
    {
        [System.Serializable]
        public class Summary
        {
            [Space, Header("TopBar")]
            public Image Flag;
            public Text Name, Tag, Rank, MaxNo, Title;
        }

        [SerializeField, Header(".............Summary.......")]
        private GameObject endSummary;
        [SerializeField] Summary summary;
        /// <summary>
        /// Player's record from game data; SetSummary sets it and SetEndDetail reuses it for the
        /// player's own row when they fall outside the shown rows.
        /// </summary>
        CharacterDB.Info playerInfo;

        [SerializeField, Header(".............DETAIL.......")]
        private GameObject endDetail;
        [SerializeField] List<GameEndPlayer> players;
        [Space,Header("Buttons")]
        public Button Continue;
        public Button LeaderBoard, Home, Replay;
        [SerializeField] bool IsDone;
        /// <summary>
        /// Player's position in the kill ranking, 1 for the winner; it decides the banner text, the
        /// ad event and the reward.
        /// </summary>
        int playerRank = 1;
        float tempTime;
        float currentTime;
        float endTime = 2f;
        Text timerText;

        void SetSummary()
        {
            GameController.Instance.IsAlertEnemy = false;
            playerInfo = Generic.Instance.gameData.playerInfo;
            GameController.Instance.Info = playerInfo;
            // Sorting happens before the rank lookup and before SetEndDetail reads Info_AI, so
            // both follow the kill order.
            GameController.Instance.SortListByKill();

            summary.Flag.sprite = playerInfo.flag;
            summary.Name.text = playerInfo.name;
            playerRank = GameController.Instance.GetRankBuyKill(playerInfo.name);
            summary.Tag.text = playerRank == 1 ? "CHAMPION" : "ELIMINATED";
            summary.Title.text = playerRank == 1 ? "YOU ARE THE" : "YOU HAVE BEEN";
            // Rank is zero-padded to two digits, so rank 3 shows as #03.
            summary.Rank.text = "#" + playerRank.ToString("00");
            if (playerRank == 1)
            {
                AdsManager.Instance.OnGameComplete();
            }
            else
            {
                AdsManager.Instance.OnGameFail();
            }
            AdsManager.Instance.CustomEvent("End");
            AdsManager.Instance.CustomEvent("Player_Rank_" + playerRank.ToString());

            if(LeaderBoardManager.Instance)
                LeaderBoardManager.Instance.PostScore(playerInfo.Kill,"LEADERBOARD_ID_PLACEHOLDER");

            //Win Or Loss
            if(playerRank < 3)
            {
                // Only ranks 1 and 2 reach here; they take the selected mission's cash and XP and
                // set BattleMission to 1.
                Generic.Instance.gameData.BattleMission = 1;
                Generic.Instance.Cash = Generic.Instance.gameData.SelectedMission.Cash;
                Generic.Instance.Xp = Generic.Instance.gameData.SelectedMission.Xp;
            }
        }

        IEnumerator SetEndDetail()
        {
            endSummary.SetActive(false);
            endDetail.SetActive(true);
            for (int i = 0; i < players.Count; i++)
            {
                if (i < GameController.Instance.Info_AI.Count)
                {
                    CharacterDB.Info tempInfo = GameController.Instance.Info_AI[i];
                    // Row i shows the i-th entry of the sorted list with rank i + 1; score is 50
                    // per kill plus 100, so 3 kills give 250.
                    players[i].ShowDetail(new GameEndPlayer.Detail()
                    {
                        flag = tempInfo.flag,
                        name = tempInfo.name,
                        kill = tempInfo.Kill,
                        rank = i + 1,
                        score = (tempInfo.Kill * 50) + 100,
                        status = tempInfo.IsDied ? "DEAD" : "ALIVE"
                    });

                    RectTransform anim = players[i].GetComponent<RectTransform>();
                    anim.gameObject.SetActive(true);
                    Vector3 GamePos = anim.anchoredPosition;
                    // Each row starts at y 500 and tweens back to its laid-out position in 0.3 s;
                    // the matching wait staggers the rows one after another.
                    anim.anchoredPosition = new Vector2(anim.anchoredPosition.x,500);
                    LeanTween.move(anim, GamePos,0.3f).setEase(LeanTweenType.easeInOutBack);
                    yield return new WaitForSeconds(0.3f);
                }
            }

            // If the player's rank is beyond the number of rows, the last row is overwritten with
            // the player's own entry and real rank.
            if(players.Count < playerRank)
            {
                CharacterDB.Info tempInfo = playerInfo;
                players[players.Count - 1].ShowDetail(new GameEndPlayer.Detail()
                {
                    flag = tempInfo.flag,
                    name = tempInfo.name,
                    kill = tempInfo.Kill,
                    rank = playerRank,
                    score = (tempInfo.Kill * 50) + 100,
                    status = tempInfo.IsDied ? "DEAD" : "ALIVE"
                });
            }

            yield return null;
            // Time is frozen only after all row waits have finished, because WaitForSeconds uses
            // scaled time and would stall at a zero time scale.
            Time.timeScale = 0;
            StopCoroutine("SetEndDetail");
        }
        void OnContinueButtonClick()
        {
        }
        void OnLeaderboardButtonClick()
        {
            if(LeaderBoardManager.Instance)
                LeaderBoardManager.Instance.ShowLeaderboardUI();
        }
        void OnHomeButtonClick()
        {
            if(AdsManager.Instance)
            {
                // Time scale goes back to 1 because SetEndDetail left it at 0.
                Time.timeScale = 1;
                AdsManager.Instance.OnHomeButton();
                AdsManager.Instance.LoadScene("MainMenu");
                gameObject.SetActive(false);
            }
        }
        void OnReplayButtonClick()
        {
            if(AdsManager.Instance)
            {
                Time.timeScale = 1;
                AdsManager.Instance.OnReplayButton();
                AdsManager.Instance.LoadScene("Gameplay");
                gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Reading this property also updates the countdown text, so Counter's WaitUntil refreshes
        /// it each time it checks; with 1.4 s elapsed it shows 1 (0.6 rounded).
        /// </summary>
        bool IsTimeEnd
        {
            get
            {
                currentTime = Time.time - tempTime;
                timerText.text = "CONTINUE.. " + (endTime - currentTime).ToString("0");
                if (currentTime >= endTime)
                {
                    return true;
                }
                return false;
            }
        }
        void Start()
        {
            // IsDone keeps the listeners from being added and the summary from running twice.
            if (IsDone)
            {
                return;
            }
            IsDone = true;
            Continue.onClick.AddListener(()=>OnContinueButtonClick());
            Home.onClick.AddListener(()=>OnHomeButtonClick());
            Replay.onClick.AddListener(()=>OnReplayButtonClick());
            LeaderBoard.onClick.AddListener(()=>OnLeaderboardButtonClick());

            LeaderBoard.gameObject.SetActive(false);
            endSummary.SetActive(true);
            endDetail.SetActive(false);


            // Counter runs up to its wait at once, recording the start time and finding the timer
            // text before SetSummary fills the banner.
            StartCoroutine(Counter());
            SetSummary();
        }
        IEnumerator Counter()
        {
            tempTime = Time.time;
            currentTime = 0;
            timerText = Continue.GetComponentInChildren<Text>();

            yield return new WaitUntil(() => IsTimeEnd);

            timerText.text = "CONTINUE";
            StartCoroutine(SetEndDetail());
            StopCoroutine("Counter");
        }
    }
}

/*
 * Fills a lobby with players before a round and counts down to the skydive. StartConnecting
 * restarts TimeCounter. TimeCounter takes up to playerLimit lobby players from the children of
 * listOf, then activates one at random each second through ActivePlayer. WaitUntil polls GameTime
 * every frame to drive the timer. Once it releases, the countdown animation plays, and three
 * seconds later a screen fade runs StartController, which hands over to the skydiver and hides the
 * lobby.
 */
using System.Collections;
using System.Collections.Generic;
using Belderix.BattleRoyal;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.SkyDiver
{
    public class PlayerLobby : MonoBehaviour
    {
        [SerializeField] private Transform listOf;

        private List<GameObject> players;

        private float currentTime;
        private float delayTime;

        [SerializeField] private GameObject zombiesTempList;

        private int index;

        [SerializeField] private int playerLimit = 5;
        [SerializeField] private float gameStartTime = 20f;

        [Space]
        [Header("------------Timer----------")]
        [SerializeField]
        private GameObject TimerObject;

        [SerializeField] private GameObject countDownAnimation;
        [SerializeField] private Text timerText;
        private System.TimeSpan timeSpan;

        IEnumerator TimeCounter()
        {
            delayTime = Time.time;
            int playerCount = 0;
            players = new List<GameObject>();

            // Only the first playerLimit children are taken: with a limit of 3 and eight children,
            // children 0 to 2 fill the list.
            for (int i = 0; i < listOf.childCount; i++)
            {
                print("List i :" + i);
                Transform child = listOf.GetChild(i);

                if (child != null)
                {
                    players.Add(GameController.Instance.getLobbyPlayer(child));
                }
                playerCount++;

                if (playerCount >= playerLimit)break;
            }

            InvokeRepeating("ActivePlayer", 0.1f, 1f);

            yield return new WaitUntil(()=> GameTime());

            PlayCounDownAnimation();

            yield return new WaitForSeconds(3);

            // StartController runs on the fader's Switch event and removes itself there, so later
            // fades skip it.
            ScreenFader.Switch += StartController;
            ScreenFader.Instance.Fade(0.5f);

            yield return null;

            StopCoroutine(TimeCounter());
        }

        private bool GameTime()

        {
            currentTime = Time.time - delayTime;
            ShowTimerText(gameStartTime - currentTime);
            // The wait ends four seconds before gameStartTime. With 20, it returns true after 16
            // seconds and hides the timer by showing zero.
            if (currentTime >= gameStartTime - 4)
            {
                ShowTimerText(0);
                return true;
            }
            return false;
        }

        public void StartConnecting(int limit = 3)
        {
            playerLimit = limit;
            // A new round: the player enters without the last round's kills.
            Generic.Instance.gameData.playerInfo.Kill = 0;
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.Lobby);
            // Stopping and starting by name means a repeat call replaces a running countdown
            // rather than adding a second one.
            StopCoroutine("TimeCounter");
            CancelInvoke("ActivePlayer");
            StartCoroutine("TimeCounter");
        }

        private void ActivePlayer()
        {
            if (index >= players.Count)
            {
                CancelInvoke();
                return;
            }
            // A pick that lands on an already active player wastes the tick. With four of five
            // active, each tick has a one-in-five chance of activating the last one.
            var pId = Random.Range(0, players.Count);

            if (pId < players.Count && players[pId] && !players[pId].activeInHierarchy)
            {
                players[pId].SetActive(true);
                players[pId].GetComponentInChildren(typeof(AIFlag)).GetComponent<AIFlag>().OnJoined();
                index++;
            }
        }

        private void StartController()
        {
            CancelInvoke("ActivePlayer");
            GameController.Instance.skyDiver.StartController();

            zombiesTempList.gameObject.SetActive(true);
            ScreenFader.Switch -= StartController;

            gameObject.SetActive(false);
        }

        public void ShowTimerText(float timeSec)
        {
            // For example, 75.4 seconds shows as "01 : 15"; zero or less hides the timer object.
            timeSpan = System.TimeSpan.FromSeconds(timeSec);
            timerText.text = timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00");
            if (timeSec > 0)
                TimerObject.SetActive(true);
            else
                TimerObject.SetActive(false);
        }

        public void PlayCounDownAnimation()
        {
            if (countDownAnimation)
            {
                countDownAnimation.SetActive(true);
            }
        }
    }
}

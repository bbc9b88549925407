/*
 * Runs the mission-failed panel. When enabled it wires home and replay, plays the fail sound and
 * music, notifies the ads manager, and starts two coroutines that run side by side.
 * ObjectAnimation reveals the listed objects one after another. SetDetail shows the mission
 * number, counts the enemy total up from zero, fills in the target and elapsed times, and freezes
 * the game ten seconds later. Nothing is credited, and both buttons restore time scale before
 * loading a scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.GamePlay
{
    /// <summary>
    /// Handle Mission Failed Panel
    /// </summary>
    public class MissionFailed : MonoBehaviour
    {
        [SerializeField]
        private Button homeButton;
        [SerializeField]
        private Button replayButton;
        [SerializeField]
        [Header(".....Detail.........")]
        private Text missionNO;
        [SerializeField]
        private Text totalEnemies;
        [SerializeField]
        private Text xp;
        [SerializeField]
        private Text cash;
        [SerializeField]
        private Text bonusCash;
        [SerializeField]
        private Text time;
        [SerializeField]
        private Text completionTime;
        [SerializeField]
        private List<AnimatedObject> animatedList;

        /// <summary>
        /// timeDelay counts from the previous reveal, so the delays add up along the list.
        /// </summary>
        [Serializable]
        public class AnimatedObject
        {
            [SerializeField]
            private string name;
            public GameObject Obj;
            public float timeDelay;

        }
        /// <summary>
        /// Count-up state: the value shown, the label it is written to, and the target;
        /// AnimatedData sets them and IsNumberCompleted advances them.
        /// </summary>
        private float minNumber;
        private Text showText;
        private float maxNumber = 10;

        void OnEnable()
        {
            if (homeButton)
            {
                homeButton.onClick.AddListener(() => OnHomeButtonClick());
            }
            if (replayButton)
            {
                replayButton.onClick.AddListener(() => OnReplayButtonClick());
            }
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            StopCoroutine(SetDetail());
            StartCoroutine(SetDetail());
            StartCoroutine(ObjectAnimation());
            SoundController.Instance.PlayMusic(SoundController.SoundType.MissionFailed);
            AdsManager.Instance.OnGameFail();
        }

        IEnumerator ObjectAnimation()
        {
            // Everything is hidden first, so the reveal starts from an empty panel.
            foreach (AnimatedObject item in animatedList)
            {
                item.Obj.SetActive(false);
            }

            foreach (AnimatedObject item in animatedList)
            {
                yield return new WaitForSeconds(item.timeDelay);
                item.Obj.SetActive(true);
            }
            yield return null;
            StopCoroutine(ObjectAnimation());
        }

        IEnumerator SetDetail()
        {
            // The mission just played; only its figures are shown, and no rewards are given.
            MissionDetail.Mission currentMission = Generic.Instance.gameData.SelectedMission;
        
            missionNO.text = currentMission.No.ToString("00");
            AdsManager.Instance.CustomEvent("Failed");

            yield return new WaitForSeconds(2);
            AnimatedData(totalEnemies, 0, currentMission.Enemy);
            // Each per-frame read of IsNumberCompleted advances the count until the target is
            // reached.
            yield return new WaitUntil(() => IsNumberCompleted);

            // TimeSpan.Minutes drops whole hours, so 3725 seconds shows as 02:05.
            TimeSpan span = TimeSpan.FromSeconds(currentMission.Time);
            time.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            span = TimeSpan.FromSeconds(Time.time - GameController.Instance.startTime);
            completionTime.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            // Scaled-time wait before the freeze; DeActive undoes the freeze.
            yield return new WaitForSeconds(10);

            Time.timeScale = 0;
            StopCoroutine(SetDetail());
        }

        private void AnimatedData(Text tempTex, float _min, float _max)
        {
            showText = tempTex;
            minNumber = _min;
            maxNumber = _max;
        }
        private bool IsNumberCompleted
        {
            get
            {
                // Counts at 300 units per second, so a total of 90 enemies takes about 0.3
                // seconds. Format "00" rounds the value and shows at least two digits.
                minNumber += Time.deltaTime * 300;
                showText.text = minNumber.ToString("00");
                if (minNumber >= maxNumber)
                {
                    showText.text = maxNumber.ToString("00");
                    return true;
                }
                return false;
            }
        }

        private void OnReplayButtonClick()
        {
            DeActive();
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnReplayButton();
                AdsManager.Instance.LoadScene("Gameplay");
            }
        }
        private void OnHomeButtonClick()
        {
            DeActive();
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnHomeButton();
                AdsManager.Instance.LoadScene("MainMenu");
            }
        }
        private void DeActive()
        {
            // Unity keeps timeScale across scene loads, so it is reset to 1 before leaving.
            Time.timeScale = 1;
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            gameObject.SetActive(false);
        }
        

    }
}

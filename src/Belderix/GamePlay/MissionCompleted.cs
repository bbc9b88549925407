/*
 * Runs the mission-complete panel. When enabled it wires its buttons, reveals decorative objects
 * one after another, and starts SetDetail. SetDetail records the completed mission, then counts up
 * enemies, XP, cash and a bonus in turn, credits cash and XP, and freezes the game. The count-up
 * keeps its state in three shared fields (showText, minNumber, maxNumber), so only one number
 * animates at a time and SetDetail waits for each to finish before starting the next. Home and
 * replay restore time scale before loading a scene. Double reward opens the shared GameBox dialog
 * and, after a successful rewarded video, pays the mission cash once more.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle Mission Complete Panel
/// </summary>
namespace Belderix.GamePlay
{
    public class MissionCompleted : MonoBehaviour
    {
        [SerializeField]
        private Button homeButton;
        [SerializeField]
        private Button replayButton;
        [SerializeField]
        private Button doubleReward;
        [SerializeField]
        private Animator stars;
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

        /// <summary>
        /// Objects revealed in list order by ObjectAnimation, each after its own delay.
        /// </summary>
        [SerializeField]
        private List<AnimatedObject> animatedList;

        /// <summary>
        /// One revealed object; timeDelay is the seconds waited after the previous reveal, or after
        /// enabling for the first one.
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
        /// Set in SetDetail and read again by the rewarded-video callback, so the double reward
        /// uses the same mission that was shown.
        /// </summary>
        private MissionDetail.Mission currentMission;
        /// <summary>
        /// Count-up state: minNumber is the value shown, maxNumber the target and showText the
        /// label; AnimatedData resets them and IsNumberCompleted advances them.
        /// </summary>
        private float minNumber;
        private Text showText;
        private float maxNumber=10;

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
            if (doubleReward)
            {
                doubleReward.onClick.AddListener(() => OnDoubleRewardClick());
            }
            // Both coroutines start at once, so the detail counting and the object reveal run side
            // by side.
            StopCoroutine(SetDetail());
            StartCoroutine(SetDetail());
            StartCoroutine(ObjectAnimation());
            AdsManager.Instance.OnGameComplete();
            SoundController.Instance.PlayMusic(SoundController.SoundType.MissionSuccess);
        }

        IEnumerator ObjectAnimation()
        {
            // Everything is hidden first, so the reveal starts from an empty panel even if objects
            // were left active.
            foreach (AnimatedObject item in animatedList)
            {
                item.Obj.SetActive(false);
            }

            foreach(AnimatedObject item in animatedList)
            {
                // Delays add up: with delays 0.5 and 1.0, the second object appears 1.5 seconds
                // after enabling.
                yield return new WaitForSeconds(item.timeDelay);
                item.Obj.SetActive(true);
            }
            yield return null;
            StopCoroutine(ObjectAnimation());
        }

        IEnumerator SetDetail()
        {
            if (Achievements.AchievementsManager.Instance)
            {
                Achievements.AchievementsManager.Instance.UpdateAchievements(Achievements.Type.Survive, 1);
            }
            currentMission = Generic.Instance.gameData.SelectedMission;
            // Recorded before the first wait, so the completion is saved even if the panel is
            // closed during the counting.
            Generic.Instance.gameData.MissionCompleted(currentMission.No);
            missionNO.text = currentMission.No.ToString("00");
            AdsManager.Instance.CustomEvent("Completed");
            // WaitForSeconds uses scaled time, so this pause and the later ones only pass while
            // timeScale is above zero.
            yield return new WaitForSeconds(2);
            AnimatedData(totalEnemies, 0, currentMission.Enemy);
            // WaitUntil reads IsNumberCompleted once per frame, and each read advances the
            // counter, so this line both animates the number and waits for it.
            yield return new WaitUntil(() => IsNumberCompleted);
            AnimatedData(xp, 0, currentMission.Xp);
            yield return new WaitUntil(() => IsNumberCompleted);

            // Minutes and Seconds are TimeSpan components, so whole hours are dropped: 3725
            // seconds shows as 02:05.
            TimeSpan span = TimeSpan.FromSeconds(currentMission.Time);
            time.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            // Elapsed time is the scaled time since GameController.startTime.
            span = TimeSpan.FromSeconds(Time.time - GameController.Instance.startTime);
            completionTime.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            SoundController.Instance.PlaySound(SoundController.SoundType.Coins);
            AnimatedData(cash, 0, currentMission.Cash);
            yield return new WaitUntil(() => IsNumberCompleted);
            // For XP 300, cash 500 and mission 4 the bonus is (300 + 500) / 4 = 200.
            float currentBonus = (currentMission.Xp + currentMission.Cash) / currentMission.No;
            AnimatedData(bonusCash, 0, currentBonus);
            yield return new WaitUntil(() => IsNumberCompleted);

            
            // Rewards are credited only after all four counts finish; the cast truncates the
            // bonus, so 200.7 adds 200.
            Generic.Instance.Cash = currentMission.Cash + (int)currentBonus;
            Generic.Instance.Xp = currentMission.Xp;
            yield return new WaitForSeconds(5);

            // Freezes gameplay five seconds after crediting; DeActive sets timeScale back to 1
            // when a button leaves the panel.
            Time.timeScale = 0;
            StopCoroutine(SetDetail());
        }

        private void AnimatedData(Text tempTex, float _min, float _max)
        {
            showText = tempTex;
            minNumber = _min;
            maxNumber = _max;
        }
        /// <summary>
        /// A getter with side effects: each read adds deltaTime × 1000, about 1000 units per
        /// second, so at 60 fps a target of 250 takes about 15 reads. The label uses format "00"
        /// (rounded, at least two digits) and is set to the exact target once it is reached.
        /// </summary>
        private bool IsNumberCompleted
        {
            get
            {
                minNumber += Time.deltaTime * 1000;
                showText.text = minNumber.ToString("00");
                if(minNumber >= maxNumber)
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
        /// <summary>
        /// Unity keeps timeScale across scene loads, so it is reset to 1 here before any scene
        /// change.
        /// </summary>
        private void DeActive()
        {
            Time.timeScale = 1;
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            gameObject.SetActive(false);
        }

        private void OnDoubleRewardClick()
        {
            print("Double");
            // The dialog icon is the sprite of the Image on the parent of the mission-number
            // label.
            GameBox.Parameters parms = new GameBox.Parameters()
            {
                Title = "Double Reward",
                TopBar = "Cash",
                Positive = "Yes",
                Negative = "NO",
                Icon = this.missionNO.transform.parent.GetComponent<Image>().sprite,
                Detail = "click on Yes button to Watch video and double your Mission  reward "
            };

            // Handlers are attached before the dialog is shown, so a click on any of its three
            // buttons is received.
            EventRegistor(true);

            GameController.Instance.gameBox.Show(parms);
            AdsManager.Instance.CustomEvent("Double_Reward_Click");
        }

        /// <summary>
        /// true attaches this panel's handlers to GameBox's static events; false detaches them and
        /// also hides the dialog.
        /// </summary>
        private void EventRegistor(bool value)
        {
            if (value)
            {
                GameBox.ExitClick += GameBox_ExitClick;
                GameBox.PositiveClick += GameBox_PositiveClick;
                GameBox.NegativeClick += GameBox_NegativeClick;
            }
            else
            {
                GameBox.ExitClick -= GameBox_ExitClick;
                GameBox.PositiveClick -= GameBox_PositiveClick;
                GameBox.NegativeClick -= GameBox_NegativeClick;
                GameController.Instance.gameBox.gameObject.SetActive(value);
            }
        }

        private void GameBox_NegativeClick()
        {
            EventRegistor(false);
        }

        /// <summary>
        /// The dialog handlers stay attached here; they are detached when the video succeeds
        /// (through GameBox_NegativeClick) or when the user exits or declines.
        /// </summary>
        private void GameBox_PositiveClick()
        {
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
                AdsManager.Instance.ShowRewardedVideo(RewardType.Cash, 100);
            }
        }

        private void Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
        {
            // Detached first, so each video result is handled only once.
            AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
            if (_result == RewardVideoResults.RewardVideoShowSucceeded && _rewardType == RewardType.Cash)
            {
                GameBox_NegativeClick();
                doubleReward.gameObject.SetActive(false);
                // Generic.Instance.Cash is assigned the base mission cash once more, and the label
                // shows twice the base cash without the bonus.
                Generic.Instance.Cash = currentMission.Cash;
                cash.text = (currentMission.Cash * 2).ToString("00");
                AdsManager.Instance.CustomEvent("Double_Reward_Completed");
            }
        }

        private void GameBox_ExitClick()
        {
            EventRegistor(false);
        }
    }
}

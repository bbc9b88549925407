/*
 * Shows a revive countdown when the player is about to die. On enable it shows the revive button
 * if Generic.Instance.RevivePack is above zero, and a rewarded-video button otherwise. It then
 * starts Counter, which quiets enemies and waits until EndTime seconds pass or a revive starts.
 * Both revive paths go through ResetPlayer, which sets IsWatchVideo to end that wait and fades the
 * screen. The fade's Switch event then moves and respawns the player and hides the panel. On
 * timeout, the mission fails if packs remain; otherwise the revive-purchase panel opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    public class GoingToDie : MonoBehaviour
    {
        [SerializeField]
        private Text Timer;
        [SerializeField]
        private float EndTime = 10;
        [SerializeField]
        private Button watchVideo;
        [SerializeField]
        private Button reviveBtn;
        [SerializeField]
        private Text descriptionText;

        /// <summary>
        /// tempTime is the Time.time at which counting started; currentTime is the seconds elapsed
        /// since then.
        /// </summary>
        private float tempTime;
        private float currentTime;
        /// <summary>
        /// Set by either revive path, not only the video; it is what ends Counter's wait without a
        /// failure.
        /// </summary>
        [SerializeField]
        private bool IsWatchVideo;

        /// <summary>
        /// Guards against a second click spending another pack while the fade is running.
        /// </summary>
        private bool IsRevived;

        private void OnEnable()
        {
            if (Generic.Instance.RevivePack > 0)
            {
                watchVideo.gameObject.SetActive(false);
                reviveBtn.onClick.RemoveAllListeners();
                reviveBtn.onClick.AddListener(() => OnReviveButtonClick());
                descriptionText.text = "Click on revive button before time ends. " + Generic.Instance.RevivePack.ToString() + " Revive Pack Available ";
            }
            else
            {
                watchVideo.gameObject.SetActive(true);
                watchVideo.onClick.RemoveAllListeners();
                watchVideo.onClick.AddListener(() => OnWatchVideo());
                descriptionText.text = "Click on watch video button before time ends.";
            }
            this.IsRevived = false;
            // Exactly one of the two buttons is shown.
            this.reviveBtn.gameObject.SetActive(!watchVideo.gameObject.activeSelf);
            StartCoroutine(Counter());
        }

        private void OnReviveButtonClick()
        {
            if (IsRevived)
            {
                return;
            }
            IsRevived = true;
            Generic.Instance.RevivePack = -1;
            ResetPlayer();
            AdsManager.Instance.CustomEvent("Revived_Player_With_Pack");
            
        }

        private IEnumerator Counter()
        {
            tempTime = Time.time;
            IsWatchVideo = false;
            currentTime = 0;
            // Enemies stop alerting during the countdown; only a successful respawn turns alerting
            // back on.
            GameController.Instance.IsAlertEnemy = false;
            yield return new WaitUntil(() => IsTimeEnd || IsWatchVideo);

            // Reached only when the time ran out.
            if (!IsWatchVideo)
            {
                if (Generic.Instance.RevivePack > 0)
                {
                    GameController.Instance.OnMissionFailed();
                }
                else
                {
                    GameController.Instance.rPurchase.gameObject.SetActive(true);
                }
                gameObject.SetActive(false);

            }

            StopAllCoroutines();
        }
        private bool IsTimeEnd
        {
            get
            {
                // Recomputed on each read using scaled time; with EndTime 10 and 3.4 seconds
                // elapsed, the text shows the rounded 7.
                currentTime = Time.time - tempTime;
                Timer.text = (EndTime - currentTime).ToString("0");
                if (currentTime >= EndTime)
                {
                    return true;
                }
                return false;
            }
        }

        #region Video Adv
        private void OnWatchVideo()
        {
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
                AdsManager.Instance.ShowRewardedVideo(RewardType.InventoryItem, 200);
            }
        }

        private void Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
        {
            // Detached first, so the handler runs once per video.
            AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
            if (_result == RewardVideoResults.RewardVideoShowSucceeded && _rewardType == RewardType.InventoryItem)
            {
                ResetPlayer();
                AdsManager.Instance.CustomEvent("Revived_Player_With_WatchVideo");
            }
        }
        #endregion
        private void ResetPlayer()
        {
            IsWatchVideo = true;
            // Subscribed before fading, so this fade's Switch event is received; the handler
            // detaches itself.
            ScreenFader.Switch += ScreenFader_Switch;
            ScreenFader.Instance.Fade(0f);        
        }

        private void ScreenFader_Switch()
        {
            ScreenFader.Switch -= ScreenFader_Switch;
            GameController.Instance.ResetPlayerPosition();
            Health health = GameController.Instance.inputControl.GetComponent<Health>();
            // Without a Health component the player is moved but not respawned, and enemies stay
            // unalerted.
            if(health != null)
            {
                health.Respawn();
                GameController.Instance.IsAlertEnemy = true;
            }
            gameObject.SetActive(false);
        }
    }
}

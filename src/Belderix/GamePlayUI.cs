/*
 * Drives the in-game HUD: ActiveUI switches screen states by enabling and disabling the canvas
 * objects set up for each Type, and the other public methods show single widgets such as the
 * generic action button, reload indicator, messages, kill feed, join notices and kill/alive
 * counters. It also runs one countdown coroutine at a time and reports its progress through the
 * static TimerEvent. Awake registers this object as GameController's gameplayUI, which is how the
 * controller drives it, and Start shows the mission or battle-royal widgets according to the game
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Belderix.BattleRoyal;

namespace Belderix
{
public class GamePlayUI : MonoBehaviour
{
        [SerializeField][Space][Header("------------Generic----------")]
        private Button genericButton;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Button sprintButton;
        [SerializeField]
        private GameObject miniMap;

        [SerializeField][Space][Header("------------Controller UI----------")]
        private List<UIGroup> _UIList;
        /// <summary>
        /// prevType lets the parameterless ActiveUI go back one step.
        /// </summary>
        private Type prevType, currentType;

        [SerializeField]
        private CanvasRenderer controlsDialog;
        
        [SerializeField]
        private CanvasRenderer reloading;
        
        [SerializeField] 
        private GameObject reloadHints;

        [SerializeField][Header(".........Enemy Kill.........")]
        private ProgressUI enemyKill;
        
        [SerializeField][Header(".........Message.........")]
        private GameObject msgBox;

        [SerializeField] 
        private Text msgTitle, msgText;
        
        [SerializeField][Space][Header("------------Timer----------")]
        private GameObject TimerObject;
        
        [SerializeField] 
        private Text timerText;
        private TimeSpan timeSpan;
        
        [Serializable]
        [SerializeField]
        class TimerDetail
        {
                public float currentTime;
                /// <summary>
                /// tempTime holds the Time.time at which the countdown began; maxTime is its length
                /// in seconds, set by StartTimer.
                /// </summary>
                public float tempTime;
                public float maxTime = 10f;
        }
        
        [SerializeField][Space][Header("------------Time Counter----------")]
        private TimerDetail _timerDetail;
        private float currentTime;

        /// <summary>
        /// Read by TimeCounter each frame; StopTimer sets it to end the countdown early.
        /// </summary>
        private bool isTimerStoped = false;
        /// <summary>
        /// Kept so StartTimer can stop an earlier countdown before starting a new one.
        /// </summary>
        private Coroutine timerRoutine;

        /// <summary>
        /// Last state announced through TimerEvent; StartTimer checks it for Continue.
        /// </summary>
        [SerializeField]
        private TimerState currentState;

        [SerializeField][Space][Header("------------PVP Killed----------")]
        private pvpKilled pvpkilledUIPrefab;
        [SerializeField]
        private CanvasRenderer killedUIGroup;

        [SerializeField][Space][Header("------------PVP Joined----------")]
        private GameObject pvpJoinedPrefab;
        [SerializeField]
        private CanvasRenderer joinedGroup;
        
        [SerializeField][Space][Header("------------Kill && ALive----------")]
        private GameObject Killed_ALive;
        [SerializeField]
        private Text pvpKilled, pvpAlive;

        [Header("Fire Mode")]
        [Space]
        [SerializeField]
        private GameObject selectFireMode;
        
        
        [Serializable]
        [SerializeField]
        class UIGroup
        {
                [SerializeField]
                private string name;
                
                public Type type;
                public List<CanvasRenderer> activeList;
                public List<CanvasRenderer> deactiveList;
        }
        public enum Type
        {
                Player,
                SkyDiver,
                Intro,
                BombPlant,
                GamePaused,
                MissionComplete,
                MissionFail,
                Inventory,
                Lobby,
                GameEnd,
                RevivePurchase,
                RCC,
        }
        public enum TimerState
        {
                Normal,
                Stop,
                Continue,
                Completed,
                Next
        }
        
        #region Timer

        public static event Timer TimerEvent;

        public delegate void Timer(TimerState type);

        /// <summary>
        /// Counts down from maxTime, updating the text every frame, then reports Stop or Completed
        /// and hides the timer.
        /// </summary>
        IEnumerator TimeCounter()
        {
                // Waits until Time.time is positive before taking the start time.
                yield return new WaitUntil(()=>Time.time > 0f);
                _timerDetail.tempTime = Time.time;
                
                // WaitUntil checks the condition every frame, so Counter refreshes the text until
                // time runs out or the stop flag is set.
                yield return new WaitUntil(() => Counter() || isTimerStoped);
                if (TimerEvent != null)
                {
                        // The state is updated and reported only when something is subscribed.
                        currentState = isTimerStoped? TimerState.Stop : TimerState.Completed;
                        TimerEvent(currentState);
                }

                // Zero hides the timer object.
                ShowTimerText(0);
                
                StopCoroutine(TimeCounter());
        }

        private bool Counter()
        {
                // Remaining = maxTime minus elapsed; with maxTime 10, started at 5 s and now at 12
                // s, 3 is left and "00 : 03" is shown.
                currentTime = _timerDetail.maxTime - (Time.time - _timerDetail.tempTime);
                ShowTimerText(currentTime);

                if (currentTime <= 0)
                {
                        return true;
                }

                return false;
        }

        public void StartTimer(float totalTime )
        {
                // A countdown already running reports Next before the new one reports Continue.
                if (currentState == TimerState.Continue && TimerEvent != null)
                {
                        TimerEvent(TimerState.Next);
                }
                
                isTimerStoped = false;
                _timerDetail.maxTime = totalTime;

                if (TimerEvent != null)
                {
                        currentState = TimerState.Continue;
                        TimerEvent(currentState);
                }
                
                
                // Stops the earlier countdown so only one coroutine writes the timer text.
                if (timerRoutine != null)
                        StopCoroutine(timerRoutine);
                timerRoutine = StartCoroutine(TimeCounter());
        }

        public void StopTimer()
        {
                // Takes effect at the next frame's check in TimeCounter, which then reports Stop.
                isTimerStoped = true;
        }

        #endregion

        private void Awake()
        {
                // GameController.Instance finds the controller by search if needed, so this works
                // regardless of which Awake runs first.
                GameController.Instance.gameplayUI = this;
                if (AdsManager.Instance)
                {
                        AdsManager.Instance.SetCanvas(gameObject);
                }
        }

        private void Start()
        {
                bool isMission = GameController.Instance.IsMissionMode;
                
                // Enemy kill progress only in mission mode; sprint button and mini-map only in
                // battle royal.
                enemyKill.gameObject.SetActive(isMission);
                sprintButton.gameObject.SetActive(!isMission);
                miniMap.gameObject.SetActive(!isMission);

                CheckBanner();
                FireModeAndInventory();
        }

        /// <summary>
        /// A null sprite keeps the current icon; with the defaults the button is hidden.
        /// </summary>
        public void ShowButton(Sprite sprite = null, bool isShow = false)
        {
                if (!iconImage)
                {
                        iconImage = genericButton.image;
                }

                iconImage.sprite = sprite != null ? sprite : iconImage.sprite;
                genericButton.gameObject.SetActive(isShow);
        }

        public delegate void ButtonClick();
        /// <summary>
        /// Static so gameplay code can react to the generic button without a reference to this UI.
        /// </summary>
        public static event ButtonClick onClick;


        public void OnGenericButtonClick()
        {
                if(onClick != null)
                        onClick();
        }

        /// <summary>
        /// Finds the first group for the requested type and applies its lists; if none matches,
        /// nothing on screen changes but the previous and current types are still updated.
        /// </summary>
        public void ActiveUI(Type _type)
        {
                prevType = currentType;
                currentType = _type;

                if (AdsManager.Instance)
                {
                        AdsManager.Instance.SetEventWithParam("ActiveUI", _type.ToString());
                }
                
                foreach (var group in _UIList)
                {
                        if (group.type.Equals(_type))
                        {
                                // Deactivating before activating means an object listed in both
                                // lists ends up active.
                                foreach (var go in group.deactiveList)
                                {
                                        if (go.gameObject)
                                        {
                                                go.gameObject.SetActive(false);
                                        }
                                }

                                foreach (var go in group.activeList)
                                {
                                        if (go.gameObject)
                                        {
                                                go.gameObject.SetActive(true);
                                        }
                                }
                                return;
                        }

                }
        }

        public void ActiveUI()
        {
                // Returns to the state before the last switch; since that switch also updates
                // prevType, two calls in a row alternate between the same two states, e.g. Player
                // and GamePaused.
                ActiveUI(prevType);
        }
        public void SwitchShoulder(bool value)
        {
                // True selects the right shoulder; the choice also closes the controls dialog and
                // completes the Controls tutorial step.
                GameController.Instance.inputControl.SwitchShoulder(value ? CameraRig.Shoulder.Right : CameraRig.Shoulder.Left);
                controlsDialog.gameObject.SetActive(false);
                GameController.Instance.TutorialCompleted(GameTutorial.StepType.Controls);
        }

        public void WeaponReload(bool isActive)
        {
                reloading.gameObject.SetActive(isActive);
        }

        public void OnPausedButtonClick()
        {
                ActiveUI(GamePlayUI.Type.GamePaused);
        }

        public void ShowReloadHint(bool value)
        {
                if (reloadHints)
                {
                        reloadHints.SetActive(value);
                }
        }

        public void ShowEnemyKill(int current, int max)
        {
                if (enemyKill != null)
                {
                        enemyKill.Show(current, max);
                }
        }

        public void ShowMessage(string title, string detail, bool isHide = true)
        {
                // Cancels a pending hide so a new message gets its full 10 seconds; with isHide
                // false it stays until hidden by a later timed message.
                CancelInvoke("HideMessageBox");
                if (msgBox)
                {
                        msgTitle.text = title.Trim();
                        msgText.text = detail.Trim();
                        msgBox.SetActive(true);
                        if(isHide)
                            Invoke("HideMessageBox", 10);
                }
        }

        private void HideMessageBox()
        {
                if (msgBox)
                {
                        msgBox.SetActive(false);
                }
        }

        public void ShowTimerText(float timeSec)
        {
                // Only the Minutes and Seconds parts are shown, so 75.4 s shows "01 : 15" and 3700
                // s shows "01 : 40", the hour being dropped.
                timeSpan = TimeSpan.FromSeconds(timeSec);
                timerText.text = timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00");
                // Zero or less hides the timer.
                if (timeSec > 0)
                {
                        TimerObject.SetActive(true);
                }
                else
                {
                        TimerObject.SetActive(false);
                }
        }

        public void ShowPVPKilled(pvpKilled.Data _data)
        {
                // Each kill entry is a new copy under the kill group, with scale reset to one, and
                // is destroyed after 5 seconds.
                var killObj = Instantiate(pvpkilledUIPrefab, killedUIGroup.transform);
                killObj.gameObject.SetActive(true);
                killObj.transform.localScale = Vector3.one;
                killObj.Show(_data);
                Destroy(killObj.gameObject, 5);
        }

        public void ShowPVPJoined(Sprite flag, string name)
        {
                var go = Instantiate(pvpJoinedPrefab, joinedGroup.transform);
                go.gameObject.SetActive(true);
                go.transform.localScale = Vector3.one;
                // The join prefab must have an Image as its first child and a Text as its second.
                go.transform.GetChild(0).GetComponent<Image>().sprite = flag;
                go.transform.GetChild(1).GetComponent<Text>().text = name;
                Destroy(go.gameObject, 5);
        }

        public void ShowKilledAndAlive(int _killed, int _alive)
        {
                // The panel hides when no one is alive; counts use two digits, so 7 shows "07".
                Killed_ALive.SetActive(_alive <= 0 ? false : true);
                pvpKilled.text = _killed.ToString("00");
                pvpAlive.text = _alive.ToString("00");
        }

        void CheckBanner()
        {
                if (AdsManager.Instance)
                {
                        AdsManager.Instance.ShowBannerTop();
                }
        }

        void FireModeAndInventory()
        {
                // PlayerPrefs counts battle-royal sessions: stored 0 and 1 are raised to 1 and 2
                // and the fire-mode selector and auto-fire button are shown; from 2 on nothing
                // happens, and mission mode leaves the count unchanged.
                int i = PlayerPrefs.GetInt("FireMode", 0);
                
                if (i <= 1 && !GameController.Instance.IsMissionMode)
                {
                        PlayerPrefs.SetInt("FireMode", ++i);
                        
                        selectFireMode.gameObject.SetActive(true);
                        GameController.Instance.inputControl.autoFireButton.gameObject.SetActive(true);
                }
        }

}
}

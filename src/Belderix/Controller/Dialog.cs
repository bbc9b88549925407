/*
 * Drives three pop-up panels and relays their button presses as static Yes/No events that any
 * script can subscribe to. Show fills the large confirmation box. ShowMissionCall slides a call
 * panel up from below and closes it by itself after a timeout. ShowHints drops a small hint panel
 * from above for ten seconds. The timers run as coroutines started by name on this object, so a
 * new call can stop and restart them. Each panel's buttons reach this class through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix.Controller
{
    public class Dialog : MonoBehaviour
    {
        public delegate void ButtonClick();
        public static event ButtonClick YesButton;
        public static event ButtonClick NoButton;

        [SerializeField]  
        MessageBox smallPopUp;

        [SerializeField]
        MessageBox largePopUp;

        [SerializeField]
        MessageBox missionCall;


        /// <summary>
        /// Cached by Instance; Unity's overloaded bool test treats a destroyed object as missing,
        /// so the scene is searched again.
        /// </summary>
        static Dialog _instance;
        bool IsActive = true;

        public static Dialog Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<Dialog>();
                }
                return _instance;
            }
        }


        /// <summary>
        /// Hides the optional parts first, then turns back on only those given non-null text, so
        /// leftovers from an earlier call never show. An empty string still shows its button with a
        /// blank label. A null title keeps the previous heading.
        /// </summary>
        public void Show(string title = "Congrats", string positiveButtonText = null, string negativeButtonText = null, string instruction = null)
        {
            IsActive = true;
            largePopUp.gameObject.SetActive(true);
            largePopUp.displayImage.gameObject.SetActive(false);
            largePopUp.negativeButton.gameObject.SetActive(false);
            largePopUp.instructionText.gameObject.SetActive(false);
            largePopUp.positiveButton.gameObject.SetActive(false);

            if (negativeButtonText != null)
            {
                largePopUp.negativeButton.gameObject.SetActive(true);
                largePopUp.negativeButton.GetComponentInChildren<UnityEngine.UI.Text>().text = negativeButtonText;
            }
            if (positiveButtonText != null)
            {
                largePopUp.positiveButton.gameObject.SetActive(true);
                largePopUp.positiveButton.GetComponentInChildren<UnityEngine.UI.Text>().text = positiveButtonText;
            }
            if (title != null)
            {
                largePopUp.headingText.text = title;
            }
            if (instruction != null)
            {
                largePopUp.instructionText.gameObject.SetActive(true);
                largePopUp.instructionText.text = instruction;
            }
            if (AdsManager.Instance)
            {
                // A null title or instruction joins as empty text.
                AdsManager.Instance.SetEvent("DailogBox :" + title + " /:" + instruction);
            }
        }

        public void DeActivePopUp()
        {
            if (largePopUp.gameObject.activeSelf)
            {
                largePopUp.gameObject.SetActive(false);
            }
        }

        public void YesEventFire()
        {
            if (YesButton != null)
            {
                YesButton();
            }
        }

        public void NoEventFire()
        {
            if (NoButton != null)
            {
                NoButton();
            }
        }
        RectTransform missionCallRect;
        /// <summary>
        /// StopAllCoroutines also cancels a pending hint close, so the hint panel stays where it
        /// is. The panel's first child starts 1500 units below and eases to the centre over 1
        /// second. MissionWait is restarted with the given timeout.
        /// </summary>
        public void ShowMissionCall(string title = "Mission Call", string description = "Attend mission and complete on time", float time = 10f)
        {
            StopAllCoroutines();
            missionCall.headingText.text = title;
            missionCall.instructionText.text = description;
            missionCall.gameObject.SetActive(true);
            if (missionCallRect == null)
            {
                missionCallRect = missionCall.transform.GetChild(0).GetComponent<RectTransform>();
            }
            missionCallRect.transform.localPosition = new Vector3(0, -1500, 0);
            LeanTween.move(missionCallRect, new Vector3(0, 0, 0), 1f).setEase(LeanTweenType.easeInOutBack);
            StopCoroutine("MissionWait");
            StartCoroutine("MissionWait", time);
            if (AdsManager.Instance)
            {
                AdsManager.Instance.SetEventWithParam("Mission", title, 0);
            }
        }

        /// <summary>
        /// Restarting with zero makes MissionWait close the call after its zero-length wait.
        /// </summary>
        public void EndPhoneCall()
        {
            StopCoroutine("MissionWait");
            StartCoroutine("MissionWait", 0f);
        }

        /// <summary>
        /// The activeSelf check stops a second No event after the negative button has already
        /// hidden the panel. For example, with time 10, an unanswered call fires No at 10s, slides
        /// out over 1s, and is switched off at 12s.
        /// </summary>
        IEnumerator MissionWait(float time)
        {
            yield return new WaitForSeconds(time);
            if (missionCall.gameObject.activeSelf)
            {
                NoEventFire();
                LeanTween.move(missionCallRect, new Vector3(0, -1500, 0), 1f).setEase(LeanTweenType.easeInOutBack);
                yield return new WaitForSeconds(2);
                missionCall.gameObject.SetActive(false);
            }
            StopCoroutine("MissionWait");
        }

        RectTransform hintsRect;
        /// <summary>
        /// The timer starts before hintsRect is cached, which is fine because CloseHints waits 10
        /// seconds before using it.
        /// </summary>
        public void ShowHints(string title = "Hints", string description = "Attend mission and complete on time")
        {
            StopCoroutine("CloseHints");
            StartCoroutine("CloseHints");
            smallPopUp.gameObject.SetActive(true);
            smallPopUp.headingText.text = title;
            smallPopUp.instructionText.text = description;
            if (hintsRect == null)
            {
                hintsRect = smallPopUp.transform.GetChild(0).GetComponent<RectTransform>();
            }
            hintsRect.transform.localPosition = new Vector3(0, 1500, 0);
            LeanTween.move(hintsRect, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInOutBack);
            if (AdsManager.Instance)
            {
                AdsManager.Instance.SetEventWithParam("DailogBox", title, 0);
            }
        }

        /// <summary>
        /// The hint only slides up out of view; smallPopUp stays active, and the next ShowHints
        /// moves it back from y 1500.
        /// </summary>
        IEnumerator CloseHints()
        {
            yield return new WaitForSeconds(10f);
            if (smallPopUp.gameObject.activeSelf)
            {
                LeanTween.move(hintsRect, new Vector3(0, 1500, 0), 0.25f).setEase(LeanTweenType.easeInOutBack);
            }
            StopCoroutine("CloseHints");
        }
    }
}

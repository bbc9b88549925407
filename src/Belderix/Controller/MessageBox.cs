/*
 * Panel component that holds the texts, image and buttons Dialog fills in, and wires its two
 * buttons to Dialog's static Yes/No events. The positive button only raises the event. The
 * negative one raises it and hides this panel. Both need a Dialog in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Controller
{
    public class MessageBox : MonoBehaviour
    {
        public Text headingText, instructionText;
        public Image displayImage;
        public Button positiveButton, negativeButton;


        // Use this for initialization
        void Start()
        {
            positiveButton.onClick.AddListener(() =>
            {
                PositiveButtonCallBack();
            });
            negativeButton.onClick.AddListener(() =>
            {
                NegativeButtonCallBack();
            });
        }

        void PositiveButtonCallBack()
        {
            Dialog.Instance.YesEventFire();
        }

        public void NegativeButtonCallBack()
        {
            Dialog.Instance.NoEventFire();
            // Hiding after the event means MissionWait later finds the panel inactive and does not
            // fire No again.
            gameObject.SetActive(false);
        }

        public void Close()
        {
            StopCoroutine(_Close());
            StartCoroutine(_Close());

        }

        /// <summary>
        /// Slides the first child up to y 1500 over 0.25 seconds without switching the panel off.
        /// </summary>
        IEnumerator _Close()
        {
            LeanTween.move(transform.GetChild(0).GetComponent<RectTransform>(), new Vector3(0, 1500, 0), 0.25f).setEase(LeanTweenType.easeInOutBack);
            yield return new WaitForSeconds(1f);
            StopCoroutine(_Close());
        }
    }
}

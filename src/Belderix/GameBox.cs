/*
 * Awake wires the exit, positive and negative buttons to private handlers. Show copies a
 * Parameters object into the texts and icon, then activates the box. Each handler raises its
 * static event if it has subscribers, then deactivates the box. The events are static, so
 * subscribers hear clicks from every GameBox instance and cannot tell which box raised them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    /// <summary>
    /// Yes/no dialog. Show fills the texts and icon and opens the box; a button without a label is
    /// hidden. Each button raises its static event and closes the box.
    /// </summary>
    public class GameBox : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text topBarText;
        [SerializeField]
        private Text detailText;
        [SerializeField]
        private Image iconImage;

        [SerializeField]
        [Header(".....Buttons.........")]
        private Button exitButton;
        [SerializeField]
        private Button positiveButton;
        [SerializeField]
        private Button negativeButton;
        [SerializeField]
        private Text positiveText;
        [SerializeField]
        private Text negativeText;

        public delegate void Click();
        /// <summary>
        /// Static events outlive any box and are never cleared here, so each subscriber has to
        /// remove its own handler.
        /// </summary>
        public static event Click ExitClick;
        public static event Click PositiveClick;
        public static event Click NegativeClick;

        public class Parameters
        {
            public string Title;
            public string TopBar;
            public string Positive;
            public string Negative;
            public string Detail;
            public Sprite Icon;
        }

        private void Awake()
        {
            exitButton.onClick.AddListener(() => OnExitButtonClick());
            positiveButton.onClick.AddListener(() => OnPositiveButtonClick());
            negativeButton.onClick.AddListener(() => OnNegativeButtonClick());
        }

        public void Show(Parameters parms)
        {
            titleText.text = parms.Title;
            topBarText.text = parms.TopBar;
            detailText.text = parms.Detail;
            iconImage.sprite = parms.Icon;

            positiveText.text = parms.Positive;
            negativeText.text = parms.Negative;
            // A null or empty label hides its button, so leaving Negative null gives a one-button
            // box. The exit button is shown in every case.
            positiveButton.gameObject.SetActive(!string.IsNullOrEmpty(parms.Positive));
            negativeButton.gameObject.SetActive(!string.IsNullOrEmpty(parms.Negative));

            gameObject.SetActive(true);
        }

        #region Buttons

        private void OnExitButtonClick()
        {
            if (ExitClick != null)
            {
                // Subscribers run before the box is hidden. If a subscriber calls Show again, the
                // SetActive(false) below closes that new box straight away.
                ExitClick();
            }
            gameObject.SetActive(false);
        }

        private void OnPositiveButtonClick()
        {
            if (PositiveClick != null)
            {
                PositiveClick();
            }
            gameObject.SetActive(false);
        }

        private void OnNegativeButtonClick()
        {
            if (NegativeClick != null)
            {
                NegativeClick();
            }
            gameObject.SetActive(false);
        }
        #endregion
    }
}

/*
 * Runs the pause panel. On enable it rebinds its buttons, applies the saved sound state, and loads
 * the saved look sensitivity into the slider. After a short delay it notifies the ads manager and
 * freezes the game. Settings are read from and written to Generic.Instance.gameData. Resume
 * unfreezes the game, applies the stored sensitivity to the camera rig and brings back the
 * gameplay UI; home and replay unfreeze the game and load a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.GamePlay
{
    public class Paused : MonoBehaviour
    {

        [SerializeField]
        private Button resumeButton;
        [SerializeField]
        private Button homeButton;
        [SerializeField]
        private Button replayButton;
        [SerializeField]
        private Slider sensitivitySlider;
        [SerializeField]
        private Image soundImage;

        void OnEnable()
        {
            if (resumeButton)
            {
                // Listeners are cleared before adding, so pausing several times does not stack
                // handlers.
                resumeButton.onClick.RemoveAllListeners();
                resumeButton.onClick.AddListener(() => OnResumeButtonClick());
            }
            if (homeButton)
            {
                homeButton.onClick.RemoveAllListeners();
                homeButton.onClick.AddListener(() => OnHomeButtonClick());
            }
            if (replayButton)
            {
                replayButton.onClick.RemoveAllListeners();
                replayButton.onClick.AddListener(() => OnReplayButtonClick());
            }
            SetSound();
            SoundController.Instance.PlaySound(SoundController.SoundType.PopUp);
            sensitivitySlider.value = gameData.SensitivityValue;
            StartCoroutine(Action());
        }

        public IEnumerator Action()
        {
            // Waits 0.3 seconds of scaled time while the game still runs, so the pop-up shows
            // before time stops.
            yield return new WaitForSeconds(0.3f);
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnGamePause();
            }
            Time.timeScale = 0;
            StopCoroutine(Action());
        }
        public void OnResumeButtonClick()
        {
            DeActive();
            // A slider change is only saved while paused; it reaches the camera here, on resume.
            GameController.Instance.mainCamera.GetComponent<CameraRig>().SetSensitiviy(gameData.SensitivityValue);
            GameController.Instance.gameplayUI.ActiveUI();
        }

        public void OnReplayButtonClick()
        {
            DeActive();
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnReplayButton();
                AdsManager.Instance.LoadScene("Gameplay");
            }
        }
        public void OnHomeButtonClick()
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
            Time.timeScale = 1;
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads Generic.Instance.gameData on every access.
        /// </summary>
        private GameData gameData
        {
            get
            {
                return Generic.Instance.gameData;
            }
        }
        /// <summary>
        /// Saves the slider value; no listener for this method is added in this class.
        /// </summary>
        public void OnSensitivityValueChanged()
        {
            gameData.SensitivityValue = sensitivitySlider.value;
        }

        public void OnSoundButtonClick()
        {
            gameData.IsSoundOn = !gameData.IsSoundOn;
            SetSound();
        }
        /// <summary>
        /// Turning sound off pauses the AudioListener rather than zeroing its volume, which always
        /// comes from SoundVolume.
        /// </summary>
        private void SetSound()
        {
            soundImage.sprite = gameData.getSoundIcon(gameData.IsSoundOn);
            soundImage.SetNativeSize();
            AudioListener.pause = !gameData.IsSoundOn;
            AudioListener.volume = gameData.SoundVolume;
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        }


    }
}

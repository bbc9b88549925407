/*
 * Shows and hides the skydive's buttons and input controls to match SkyDiver states, and forwards
 * button clicks and slider changes to SkyDiver.Instance. SkyDiver calls ChangeUI on each state
 * change through its uiController field, which Start fills in. The selected InputType picks which
 * entry of inputControls appears while the parachute is open.
 */
using System.Collections.Generic;
using Belderix.Enum;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.SkyDiver
{

    public class SkyDiverUI : MonoBehaviour
    {
        #region StatesAndEnums
        /// <summary>
        /// Values index inputControls, so that list must be ordered Joystick, Tilt, Touch.
        /// </summary>
        public enum InputType
        {
            Joystick,Tilt,Touch
        }

        [System.Serializable]
        public class UIElements
        {
            public GameObject updownSlider;
            public GameObject jumpButton, parachuteButton, perfectLanding ,ControlsButton;
            public List<GameObject> inputControls;
            public Slider gravitySlider;
        }
      #endregion

        //Serialize Variables
        #region Serialize Variables
        [SerializeField] private InputType inputType;
        [SerializeField] private UIElements uiElements;
      #endregion

        //Init
        void Start()
        {
            // Registers itself on the skydiver, so SkyDiver.Instance must already be set by
            // StartController when this runs.
            SkyDiver.Instance.uiController = this;
            if (uiElements.gravitySlider)
            {
                // The range matches sliderSpeed's 4 to 10 in SkyDiver, and the handle starts at
                // the current speed.
                uiElements.gravitySlider.minValue = 4;
                uiElements.gravitySlider.maxValue = 10;
                uiElements.gravitySlider.value = SkyDiver.Instance.sliderSpeed;
            }
        }

      
        //Button Controls
        #region UI ButtonsClick

        //On Click Jump ButtonS
        public void OnJumpButtonClick()
        {
            SkyDiver.Instance.JumpButton();
        }

        //On Click Parachute
        public void OnParachuteButtonClick()
        {
            SkyDiver.Instance.ParachuteButton();
        }

        //OnClick Slider
        public void OnSliderValueChange()
        {
            SkyDiver.Instance.sliderSpeed = uiElements.gravitySlider.value;
        }

        //On Slider Handle Click
        public void OnSliderHandleClick()
        {
            print("i am here");
        }

        //On Click Input Change
        public void ChangeInputControls(int Index)
        {
            // Hides the controls button once a choice is made; ChangeUI shows it again only in
            // Idle.
            inputType =  (InputType)Index;
            uiElements.ControlsButton.SetActive(false);
        }
      #endregion

        //Active  Input Gameobject
        private void ActiveInput(int id)
        {
            uiElements.inputControls[id].SetActive(true);
        }

        //Change UI with skyDiver Model 
        public void ChangeUI(SkyDiver.States current)
        {
            switch (current)
            {
                case SkyDiver.States.Idle:
                    uiElements.ControlsButton.SetActive(true);
                    uiElements.jumpButton.SetActive(true);
                    break;
                case SkyDiver.States.Jump:

                    break;
                case SkyDiver.States.FreeFall:
                    uiElements.jumpButton.SetActive(false);
                    uiElements.ControlsButton.SetActive(false);
                    uiElements.parachuteButton.SetActive(true);
                    break;
                case SkyDiver.States.Parachute:
                    uiElements.parachuteButton.SetActive(false);
                    // For an int-backed enum GetHashCode returns its value, so Tilt (1) activates
                    // inputControls[1].
                    ActiveInput(inputType.GetHashCode());
                    uiElements.updownSlider.SetActive(true);

                    break;
                case SkyDiver.States.Ground:
                    uiElements.updownSlider.SetActive(false);
                    // Hides the same entry that Parachute showed, provided inputType has not
                    // changed since.
                    uiElements.inputControls[inputType.GetHashCode()].SetActive(false);
                    uiElements.parachuteButton.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        public void PerfectLand()
        {
            uiElements.perfectLanding.SetActive(true);
        }

        public void OnSkipButtonClick()
        {
            // Skip runs on the fader's Switch event and removes itself there, while this UI hides
            // at once.
            ScreenFader.Switch += SkyDiver.Instance.Skip;
            ScreenFader.Instance.Fade(1f);
            gameObject.SetActive(false);
        }
    }

}

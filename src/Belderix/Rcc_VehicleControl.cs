/*
 * Swaps between on-foot play and driving, with each swap done at the screen fader's Switch event.
 * OnDriveIn stores the Rcc_DummyVehicle and starts a fade. At the switch, the drivable vehicle is
 * moved onto it and activated with its camera, and the player and main camera are hidden and
 * parented to the vehicle. OnDriveOut reverses this and leaves the dummy where the vehicle
 * stopped, so OnDriveIn must have run first.
 */
using UnityEngine;
using System;

namespace Belderix
{
    public class Rcc_VehicleControl : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last instance to wake is the one Rcc_Vehicle reaches.
        /// </summary>
        public static Rcc_VehicleControl Instance;

        public GameObject vehicle;
        public GameObject vehicleCamera;
        public Sprite doorIcon;

        private Rcc_DummyVehicle dummyVehicle;

        void Awake()
        {
            Instance = this;
        }

        public void OnDriveIn(Rcc_DummyVehicle vPoint)
        {
            dummyVehicle = vPoint;
            // The handler removes itself when it runs, so each fade swaps only once.
            ScreenFader.Switch += ScreenFader_Switch;
            ScreenFader.Instance.Fade(0f);
        }

        private void ScreenFader_Switch()
        {
            ScreenFader.Switch -= ScreenFader_Switch;
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.RCC);

            vehicle.transform.position = dummyVehicle.transform.position;
            vehicle.transform.localRotation = dummyVehicle.transform.localRotation;
            vehicle.transform.position = dummyVehicle.transform.position;
            vehicle.gameObject.SetActive(true);
            vehicleCamera.gameObject.SetActive(true);
            dummyVehicle.gameObject.SetActive(false);

            GameObject player = GameController.Instance.mainPlayer;
            GameObject mainCamera = GameController.Instance.mainCamera;
            player.SetActive(false);
            mainCamera.SetActive(false);
            // Parented while hidden, so the player and camera move with the vehicle and reappear
            // where it stopped.
            mainCamera.transform.parent = vehicle.transform;
            player.transform.parent = vehicle.transform;
        }

        public void OnDriveOut()
        {
            ScreenFader.Switch += ScreenFader_Switch_Out;
            ScreenFader.Instance.Fade(0f);
        }

        private void ScreenFader_Switch_Out()
        {
            ScreenFader.Switch -= ScreenFader_Switch_Out;
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.Player);

            dummyVehicle.transform.position = vehicle.transform.position;
            dummyVehicle.transform.localRotation = vehicle.transform.localRotation;
            dummyVehicle.gameObject.SetActive(true);
            vehicleCamera.gameObject.SetActive(false);
            vehicle.gameObject.SetActive(false);

            GameObject player = GameController.Instance.mainPlayer;
            GameObject mainCamera = GameController.Instance.mainCamera;
            // Unparented before reactivation, keeping the world position they reached with the
            // vehicle.
            mainCamera.transform.parent = null;
            player.transform.parent = null;
            player.SetActive(true);
            mainCamera.SetActive(true);
        }
    }

}

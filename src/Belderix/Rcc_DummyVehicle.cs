/*
 * While OnAction(true) holds, the gameplay button shows the vehicle control's door icon; pressing
 * it hides the button, unsubscribes, and hands this vehicle to Rcc_VehicleControl.OnDriveIn.
 */
using UnityEngine;

namespace Belderix
{
    public class Rcc_DummyVehicle : MonoBehaviour
    {

        public void OnAction(bool trigger)
        {
            if (trigger)
            {
                GamePlayUI.onClick += OnButtonClick;
            }
            else
            {
                GamePlayUI.onClick -= OnButtonClick;
            }

            GameController.Instance.gameplayUI.ShowButton(Rcc_VehicleControl.Instance.doorIcon, trigger);
        }

        private void OnButtonClick()
        {
            GameController.Instance.gameplayUI.ShowButton(null, false);
            // Unsubscribing here makes each press drive in once, even if OnAction(false) never
            // comes.
            GamePlayUI.onClick -= OnButtonClick;
            Rcc_VehicleControl.Instance.OnDriveIn(this);
        }

    }
}

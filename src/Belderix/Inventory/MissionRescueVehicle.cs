using UnityEngine;

namespace Belderix.Inventory
{
    /// <summary>
    /// Vehicle that takes the player out of a career mission: reaching its player trigger (a
    /// child) completes the mission.
    /// </summary>
    public class MissionRescueVehicle : MonoBehaviour
    {
        public void MissionComplete()
        {
            GameController.Instance.OnMissionCompleted();
        }
    }
}

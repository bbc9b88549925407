using UnityEngine;

namespace Belderix.Bomb
{
    /// <summary>
    /// Sits beside the bomb-planting Animator and receives its animation events. Each key press of
    /// the planting animation adds a digit to the bomb code, which is then shown on the planted
    /// bomb.
    /// </summary>
    public class AnimationEventsReceiver : MonoBehaviour
    {
        private string bombPlantedString = "";

        /// <summary>
        /// Animation event of a key press on the bomb's keypad: adds a random digit to the code.
        /// </summary>
        public void OnBombKeyPressed()
        {
            bombPlantedString += Random.Range(0, 10).ToString();
        }

        public void SetEmptyString()
        {
            bombPlantedString = "";
        }

        public string GetBombPlantedString()
        {
            return bombPlantedString;
        }
    }
}

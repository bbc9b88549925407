using UnityEngine;

namespace Belderix.Inventory
{
    /// <summary>
    /// Inventory actions seen on the player: the drink model held while the drink animation plays.
    /// </summary>
    public class PlayerInventoryAction : MonoBehaviour
    {
        [SerializeField]
        private GameObject drinkModel;

        void Awake()
        {
            GameController.Instance.ivAction = this;
        }

        /// <summary>
        /// Shows or hides the drink model in the player's hand.
        /// </summary>
        /// <param name="isShow">If set to <c>true</c> shows it.</param>
        public void OnPlayerDrinkModel(bool isShow)
        {
            drinkModel.SetActive(isShow);
        }
    }
}

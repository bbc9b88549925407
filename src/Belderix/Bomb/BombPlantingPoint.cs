/*
 * Adds this point to the game controller's off-screen indicator while the point is enabled and
 * removes it on disable, so only active planting points are marked.
 */
using UnityEngine;

namespace Belderix.Bomb
{
    public class BombPlantingPoint : MonoBehaviour
    {
        [SerializeField] int offScreenIndex;

        void OnEnable()
        {
            if (GameController.Instance)
            {
                GameController.Instance.offScreenIndicator.AddIndicator(transform, offScreenIndex);
            }
        }

        void OnDisable()
        {
            if (GameController.Instance)
            {
                GameController.Instance.offScreenIndicator.RemoveIndicator(transform);
            }
        }
    }
}

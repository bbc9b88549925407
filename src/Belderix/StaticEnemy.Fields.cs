using UnityEngine;

namespace Belderix
{
    public partial class StaticEnemy
    {
        /// <summary>
        /// End point of the aim line.
        /// </summary>
        private Vector3 lineEndPosition;

        /// <summary>
        /// Rotation facing the target.
        /// </summary>
        private Quaternion rotation;

        /// <summary>
        /// Euler angles kept level (x = 0) while turning to the target.
        /// </summary>
        private Vector3 eularAnagles;
    }
}

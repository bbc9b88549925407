using UnityEngine;

namespace Belderix.SkyDiver
{
    public partial class SkyDiver
    {
        /// <summary>
        /// Tilt the diver turns toward while steering.
        /// </summary>
        private Quaternion targetAngle;

        /// <summary>
        /// Local position of the shaken camera before the shake.
        /// </summary>
        private Vector3 originalPos;
    }
}

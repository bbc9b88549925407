using UnityEngine;

namespace Belderix
{
    public partial class KeySystem
    {
        /// <summary>
        /// Door rotation when closed, read from openRotationObj in Start.
        /// </summary>
        private Vector3 startAngle;

        /// <summary>
        /// Local euler angles of the open door.
        /// </summary>
        [SerializeField] private Vector3 openAngle;
    }
}

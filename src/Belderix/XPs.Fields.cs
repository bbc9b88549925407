using UnityEngine;

namespace Belderix
{
    public partial class XPs
    {
        /// <summary>
        /// Where the XP animation object ends, its position in Start.
        /// </summary>
        private Vector3 tempEnd;

        /// <summary>
        /// Where the XP animation object starts, the touched point.
        /// </summary>
        private Vector3 tempStart;
    }
}

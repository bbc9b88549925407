using UnityEngine;

namespace Belderix
{
    public partial class ScreenIndicator
    {
        /// <summary>
        /// World position of the last target shown.
        /// </summary>
        private Vector3 indicatorPos;
    }
}

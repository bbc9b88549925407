// Stand-in for the Ralnetia off-screen indicator package's OffScreenIndicator: keeps the targets to
// point at while they are off screen, each with its indicator type. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Ralnetia
{
    /// <summary>
    /// Tracks the targets that get an off-screen indicator.
    /// </summary>
    public class OffScreenIndicator : MonoBehaviour
    {
        /// <summary>
        /// The tracked targets, in the order they were added.
        /// </summary>
        public List<Indicator> indicators = new List<Indicator>();

        /// <summary>
        /// Starts tracking a target with the indicator type at indicatorTypeIndex.
        /// </summary>
        public void AddIndicator(Transform target, int indicatorTypeIndex)
        {
            indicators.Add(new Indicator { target = target, indicatorTypeIndex = indicatorTypeIndex });
        }

        /// <summary>
        /// Stops tracking a target.
        /// </summary>
        public void RemoveIndicator(Transform target)
        {
            indicators.RemoveAll(indicator => indicator.target == target);
        }
    }
}

// Stand-in for the Ralnetia off-screen indicator package's Indicator: one target the off-screen
// indicator shows, with the index of its indicator type.
using UnityEngine;

namespace Ralnetia
{
    /// <summary>
    /// A target shown by the off-screen indicator and the type of indicator it uses.
    /// </summary>
    public class Indicator
    {
        public Transform target;
        public int indicatorTypeIndex;
    }
}

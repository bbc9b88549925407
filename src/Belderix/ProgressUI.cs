using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    /// <summary>
    /// Progress bar with a label: health, stamina, enemy kills and bomb defusing.
    /// </summary>
    public class ProgressUI : MonoBehaviour
    {
        [SerializeField]
        private Image filler;
        [SerializeField]
        private Text progressText;

        /// <summary>
        /// Fills the bar to current / max. The label shows the given text, or "current/max"
        /// when none is given, e.g. 2 of 5 gives "2/5".
        /// </summary>
        public void Show(float current, float max, string label = null)
        {
            if (filler)
            {
                filler.fillAmount = current / max;
            }
            if (progressText)
            {
                progressText.text = label != null ? label : current.ToString("0") + "/" + max.ToString("0");
            }
        }
    }
}

using System.Collections;
using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// Full-screen fade through black. Fade darkens the screen, raises Switch while it is black so
    /// listeners can swap cameras or controls unseen, holds for the given time and fades back in.
    /// Listeners remove themselves in their handler, so each subscription runs once.
    /// </summary>
    public class ScreenFader : MonoBehaviour
    {
        private static ScreenFader _instance;

        public delegate void FadeSwitch();
        public static event FadeSwitch Switch;

        [SerializeField]
        private CanvasGroup fadeGroup;
        [SerializeField]
        private float fadeTime = 0.5f;

        public static ScreenFader Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<ScreenFader>();
                }
                return _instance;
            }
        }

        #region Fade

        /// <summary>
        /// Fades out over fadeTime, raises Switch, stays black for holdTime seconds, fades in. A fade
        /// still running is replaced, so two fades never pull the screen against each other.
        /// </summary>
        public void Fade(float holdTime)
        {
            StopAllCoroutines();
            StartCoroutine(FadeRoutine(holdTime));
        }

        IEnumerator FadeRoutine(float holdTime)
        {
            while (fadeGroup.alpha < 1f)
            {
                fadeGroup.alpha = Mathf.Clamp01(fadeGroup.alpha + Time.deltaTime / fadeTime);
                yield return null;
            }

            if (Switch != null)
            {
                Switch();
            }
            yield return new WaitForSeconds(holdTime);

            while (fadeGroup.alpha > 0f)
            {
                fadeGroup.alpha = Mathf.Clamp01(fadeGroup.alpha - Time.deltaTime / fadeTime);
                yield return null;
            }
        }
        #endregion
    }
}

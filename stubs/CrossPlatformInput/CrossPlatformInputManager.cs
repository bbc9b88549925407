// Stand-in for Unity Standard Assets' CrossPlatformInputManager in its mobile mode: virtual axes and
// buttons by name, set by the on-screen controls (or the host) and read by the game.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// Virtual axes and buttons shared by name. Unknown names read 0 and false.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        /// <summary>
        /// A virtual button: whether it is held and the frame in which it went down.
        /// </summary>
        private class VirtualButton
        {
            public bool pressed;
            public int downFrame = -1;
        }

        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();

        #region Axes
        public static float GetAxis(string name)
        {
            return GetAxisRaw(name);
        }

        public static float GetAxisRaw(string name)
        {
            float value;
            axes.TryGetValue(name, out value);
            return value;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }
        #endregion

        #region Buttons
        /// <summary>
        /// True while the button is held.
        /// </summary>
        public static bool GetButton(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && button.pressed;
        }

        /// <summary>
        /// True only in the frame in which the button went down.
        /// </summary>
        public static bool GetButtonDown(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && button.downFrame == Time.frameCount;
        }

        /// <summary>
        /// Presses the button. Pressed during a frame it is down in that frame; pressed between
        /// frames it is down in the next one. Pressing a held button does nothing.
        /// </summary>
        public static void SetButtonDown(string name)
        {
            VirtualButton button;
            if (!buttons.TryGetValue(name, out button))
            {
                button = new VirtualButton();
                buttons[name] = button;
            }
            if (button.pressed)
            {
                return;
            }
            button.pressed = true;
            button.downFrame = Time.frameCount + (Host.InFrame ? 0 : 1);
        }

        /// <summary>
        /// Releases the button. A press whose frame has come is spent, so it never reads as down again,
        /// even when the host's frame count starts over.
        /// </summary>
        public static void SetButtonUp(string name)
        {
            VirtualButton button;
            if (buttons.TryGetValue(name, out button))
            {
                button.pressed = false;
                if (button.downFrame <= Time.frameCount)
                {
                    button.downFrame = -1;
                }
            }
        }
        #endregion
    }
}

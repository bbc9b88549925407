using UnityEngine;

namespace Ralnetia
{
    // Base class for arrow indicator
    public abstract class ArrowIndicator : Object
    {
        public Indicator indicator;
        // An identifier for the indicators
        public int indicatorID;
        // The target for the arrow indicator
        public Transform target;
        // The visual arrow UI gameObject reference
        public GameObject arrow;


        // Backing variable for tracking if a Target is off screen
        protected bool _onScreen;
        // Backing variable for tracking the next value of _onScreen
        protected bool _onScreenNextValue;
        // RGBA value that is used when lerping/fading showing/hiding the arrow indicator
        protected Color transColor;
        // Used to track if the arrow is currently fading back on screen
        protected bool fadingToOn;
        /// <summary>
        /// Only subclasses set or read these two flags; nothing in this class uses them.
        /// </summary>
        protected bool fadingToOff;
        protected bool fadingUp;
        
        // Used to restrict the fading FX for an arrow an some amount of time
        protected float timeStartLerp;
        // Used to coordinate timing/transition the alpha of an arrow indicator
        protected float elapsedTime;
        // Used for lerping the alpha value of arrow indicator
        protected float lerpAmount;

        /// <summary>
        /// How _onScreen and _onScreenNextValue back this property is left to each subclass.
        /// </summary>
        public abstract bool onScreen { get; set; }
        /// <summary>
        /// This base class has no effect logic; each subclass supplies its own update using the
        /// timing and lerp fields above.
        /// </summary>
        public abstract void UpdateEffects();

    }

}

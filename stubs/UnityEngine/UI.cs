// Stand-in for Unity's UI package (UnityEngine.UI: Graphic, Text, Image, Button, Slider, Scrollbar,
// Outline) and the engine's CanvasGroup and CanvasRenderer. Nothing is drawn: the components keep the
// values the game sets so the host and the tests can read them back. Unity itself is not on these machines.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    #region Graphics

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text { get => textValue; set => textValue = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        private Sprite spriteValue;
        private Sprite overrideSpriteValue;
        private float fillAmountValue = 1f;

        public Sprite sprite { get => spriteValue; set => spriteValue = value; }

        /// <summary>The sprite shown instead of <see cref="sprite"/>; reads back the sprite shown.</summary>
        public Sprite overrideSprite { get => overrideSpriteValue != null ? overrideSpriteValue : spriteValue; set => overrideSpriteValue = value; }

        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }

        /// <summary>Sizes the RectTransform to the shown sprite's pixel size (100 reference pixels per unit, as with no Canvas).</summary>
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            RectTransform rectTransform = transform as RectTransform;
            if (shown == null || rectTransform == null) return;
            float scale = 100f / shown.pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(shown.rect.width * scale, shown.rect.height * scale);
        }
    }

    #endregion

    #region Controls

    public class Selectable : UIBehaviour
    {
        private bool interactableValue = true;
        private Image targetImage;

        public bool interactable { get => interactableValue; set => interactableValue = value; }

        /// <summary>The target graphic; until one is set, the Image on the same object (as the editor assigns it).</summary>
        public Image image
        {
            get
            {
                if (targetImage == null) targetImage = GetComponent<Image>();
                return targetImage;
            }
            set => targetImage = value;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Readonly, so Instantiate gives a copy its own empty event: runtime listeners are not copied, as in Unity.
        private readonly ButtonClickedEvent onClickEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => onClickEvent;
    }

    public class Slider : Selectable
    {
        private float minValueField;
        private float maxValueField = 1f;
        private float valueField;

        public float minValue
        {
            get => minValueField;
            set
            {
                minValueField = value;
                this.value = valueField;
            }
        }

        public float maxValue
        {
            get => maxValueField;
            set
            {
                maxValueField = value;
                this.value = valueField;
            }
        }

        public virtual float value { get => valueField; set => valueField = Mathf.Clamp(value, minValueField, maxValueField); }
    }

    public class Scrollbar : Selectable
    {
        private float valueField;

        public float value { get => valueField; set => valueField = Mathf.Clamp01(value); }
    }

    #endregion

    #region Effects

    public class Outline : UIBehaviour
    {
    }

    #endregion
}

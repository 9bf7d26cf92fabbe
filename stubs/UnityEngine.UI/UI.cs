// Stand-in for UnityEngine.UI (Graphic, Image, Text, Button, Slider, InputField, ScrollRect, CanvasScaler).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        private float fill = 1f;

        public Sprite sprite { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool fillClockwise { get; set; } = true;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Min(Math.Max(value, 0f), 1f); }
        }
    }

    public class Text : Graphic
    {
        private string content = "";

        public int fontSize { get; set; } = 14;

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        // No layout engine: one line per '\n'-separated part, 1.15 x fontSize each.
        public float preferredHeight
        {
            get { return content.Length == 0 ? 0f : content.Split('\n').Length * fontSize * 1.15f; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// Only the button's own interactable flag and enabled state are checked, and any pointer
        /// button counts. Unity's Button also requires the left button and is blocked by a parent
        /// CanvasGroup whose interactable is false.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float min, max = 1f, val;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = val; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = val; }
        }

        public virtual float value
        {
            get { return val; }
            set
            {
                // The value is clamped but never rounded, since there is no wholeNumbers option as
                // in Unity's Slider.
                float v = Math.Min(Math.Max(value, min), max);
                if (v == val)
                {
                    return;
                }
                val = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        private string content = "";

        public string text
        {
            get { return content; }
            // Setting text raises no event and applies no character limit, unlike Unity's
            // InputField, which reports the change through onValueChanged.
            set { content = value ?? ""; }
        }
    }

    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content { get; set; }

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        // Where the view sits over the content, 0..1 on each axis (0 when the content fits).
        public Vector2 normalizedPosition
        {
            get
            {
                Rect v = ((RectTransform)transform).rect, c = content.rect;
                Vector2 p = content.anchoredPosition;
                float dx = c.width - v.width, dy = c.height - v.height;
                return new Vector2(dx > 0 ? (v.xMin - p.x - c.xMin) / dx : 0f,
                    dy > 0 ? (v.yMin - p.y - c.yMin) / dy : 0f);
            }
        }

        // No inertia or elasticity: the content follows the drag.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || !isActiveAndEnabled)
            {
                return;
            }
            Vector2 d = eventData.delta, p = content.anchoredPosition;
            content.anchoredPosition = new Vector2(p.x + d.x, p.y + d.y);
            onValueChanged.Invoke(normalizedPosition);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }
}

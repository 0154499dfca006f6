// Stand-in for the game engine's UI and event system: Text, Image, RawImage, Button, Dropdown,
// Slider, ContentSizeFitter, UnityEvent, PointerEventData and the pointer handler interfaces.
// Values are stored; the host passes clicks and pointer events on.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Dropdown : Selectable
    {
        /// <summary>
        /// Unity clamps this to the option count and raises onValueChanged. This stub has no
        /// options or event and keeps any value set.
        /// </summary>
        public int value { get; set; }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        float current;

        public float value
        {
            get => current;
            // Clamps and rounds as Unity does, but raises no onValueChanged.
            set { float v = Mathf.Clamp(value, minValue, maxValue); current = wholeNumbers ? Mathf.Round(v) : v; }
        }
    }

    public class ContentSizeFitter : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
    }
}

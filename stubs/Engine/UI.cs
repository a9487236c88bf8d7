// Plain stand-in for Unity's UI (not Unity): the components keep the state the scripts and the host
// read and write (texts, colours, toggles and their group, sliders, scroll positions); nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }
    public class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
}

namespace UnityEngine {
    [RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI {
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour { }
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = string.Empty;
        public Font font;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public struct ColorBlock {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock {
            get {
                return new ColorBlock {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour {
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable { }

    public class InputField : Selectable {
        public string text = string.Empty;
    }

    public class Slider : Selectable {
        float current;
        public float minValue = 0f;
        public float maxValue = 1f;
        public float value { get { return Mathf.Clamp(current, minValue, maxValue); } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    /// <summary>Turning a toggle on sets it and calls onValueChanged; in a group the others turn off.</summary>
    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        ToggleGroup toggleGroup;

        public ToggleGroup group {
            get { return toggleGroup; }
            set {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value != null) value.toggles.Add(this);
            }
        }

        public bool isOn {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                if (value && toggleGroup != null) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public void NotifyToggleOn(Toggle toggle) {
            foreach (Toggle other in toggles.ToList()) if (other != toggle && other != null) other.isOn = false;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour {
        public RectTransform content;
        float position = 1f;
        public float verticalNormalizedPosition { get { return position; } set { position = Mathf.Clamp01(value); } }
    }
}

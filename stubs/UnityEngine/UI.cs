// Stand-in for the Unity UI controls (UnityEngine.UI) and UnityEngine.Events: Text, Image,
// Button, Toggle, Dropdown and Slider keep their values; events call the handlers a scene wires
// to them by target and method name, so a cloned control calls its own clone's handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public Object Target;
            public string Method;
        }

        private List<PersistentCall> _calls = new List<PersistentCall>();

        /// <summary>Wires a handler as a scene does: the target object and its public method's name.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            _calls.Add(new PersistentCall { Target = target, Method = methodName });

        protected void InvokePersistent(object argument)
        {
            foreach (var call in _calls.ToList())
            {
                if (call.Target == null) continue;
                var m = call.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(x => x.Name == call.Method && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m == null) throw new MissingMethodException(call.Target.GetType().Name, call.Method);
                var args = m.GetParameters().Length == 1 ? new[] { argument } : new object[0];
                EngineHost.Guard(() => m.Invoke(call.Target, args), call.Target, out _);
            }
        }

        internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy._calls = _calls.Select(c => new PersistentCall
            {
                Target = !ReferenceEquals(c.Target, null) && map.TryGetValue(c.Target, out var t) ? t : c.Target,
                Method = c.Method
            }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokePersistent(null);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg) => InvokePersistent(arg);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>The image shown for the control, on the same object.</summary>
        public Image image => GetComponent<Image>();

        /// <summary>Whether a click or change from the user reaches the control now.</summary>
        public bool IsInteractable() => interactable && enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change calls onValueChanged.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int _value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Kept within the options; a change calls onValueChanged.</summary>
        public int value
        {
            get => _value;
            set
            {
                if (options.Count == 0 || value == _value) return;
                _value = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(_value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1;
        [SerializeField] private float _value;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Kept between minValue and maxValue; a change calls onValueChanged.</summary>
        public float value
        {
            get => _value;
            set
            {
                var v = Math.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

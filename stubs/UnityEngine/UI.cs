// Stand-in for Unity's UI controls and events (UnityEngine.UI, UnityEngine.Events) and for the
// namespaces that src/ names without using (UnityEngine.UIElements). Not Unity's code: controls hold
// their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Each listener runs guarded: an exception is logged and the others still run.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke() => Array.ForEach(listeners.ToArray(), call => Engine.Guard(() => call()));
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0) => Array.ForEach(listeners.ToArray(), call => Engine.Guard(() => call(arg0)));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Sets a control's value, raising its event when the value changes.
        /// </summary>
        internal static void Change<T>(ref T current, T value, UnityEvent<T> onValueChanged)
        {
            if (!Equals(current, value))
            {
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float current;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1;

        public float value
        {
            get => current;
            set => Change(ref current, Math.Clamp(value, minValue, maxValue), onValueChanged);
        }

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
    }

    public class Toggle : Selectable
    {
        bool current;

        public bool isOn
        {
            get => current;
            set => Change(ref current, value, onValueChanged);
        }

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.UIElements
{
}

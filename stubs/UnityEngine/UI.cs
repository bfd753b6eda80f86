// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents, EventSystems and Assertions, written for Fenlevel's scripts: each control keeps its state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// Persistent calls (set by the scene: a method of an object, with a fixed argument or the event's own)
    /// run first, then the listeners added by code. Instantiate copies the persistent calls only, as Unity does.
    public abstract class UnityEventBase : ICloneable
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
            public bool hasArgument;
        }
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
        internal void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
        }
        /// Points the persistent calls at the copies after an Instantiate (map: original → copy).
        internal void RemapTargets(IDictionary<Object, Object> map)
        {
            foreach (var c in persistentCalls)
                if (c.target != null && map.TryGetValue(c.target, out Object copy)) c.target = copy;
        }

        public object Clone()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistentCalls = persistentCalls.Select(c => new PersistentCall { target = c.target, methodName = c.methodName, argument = c.argument, hasArgument = c.hasArgument }).ToList();
            copy.ClearRuntime();
            return copy;
        }
        protected abstract void ClearRuntime();

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var c in persistentCalls.ToList())
            {
                if (!c.target) continue;
                object[] args = c.hasArgument ? new[] { c.argument } : eventArgs;
                MethodInfo m = FindMethod(c.target.GetType(), c.methodName, args.Length) ?? (args.Length > 0 ? FindMethod(c.target.GetType(), c.methodName, 0) : null);
                if (m == null) { Debug.LogError("UnityEvent: no method " + c.methodName + " on " + c.target.GetType().Name + " " + c.target.name); continue; }
                object[] pass = m.GetParameters().Length == 0 ? null : args.Select((a, i) => Arg(a, m.GetParameters()[i].ParameterType)).ToArray();
                try { m.Invoke(c.target, pass); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
        static MethodInfo FindMethod(Type t, string name, int count)
        {
            for (; t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                if (m != null) return m;
            }
            return null;
        }
        static object Arg(object a, Type type)
        {
            if (a == null || type.IsInstanceOfType(a)) return a;
            if (type.IsEnum) return Enum.Parse(type, a.ToString());
            return Convert.ChangeType(a, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        protected override void ClearRuntime() { calls = new List<UnityAction>(); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in calls.ToList()) c();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        protected override void ClearRuntime() { calls = new List<UnityAction<T0>>(); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in calls.ToList()) c(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }
}

namespace UnityEngine.Assertions
{
    /// Placeholder so that the namespace exists: a script names it in a using directive and calls nothing from it.
    public static class Assert { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Only Filled exists here, so a new Image's type is Filled, whereas in Unity the first
        /// value, and the default, is Simple.
        /// </summary>
        public enum Type { Filled }
        Sprite overrideSpriteValue;
        float fill = 1f;
        public Sprite sprite { get; set; }
        /// Shown instead of sprite while set; reading it gives the sprite on show.
        public Sprite overrideSprite { get { return overrideSpriteValue != null ? overrideSpriteValue : sprite; } set { overrideSpriteValue = value; } }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public Type type { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent clickEvent = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clickEvent; } set { clickEvent = value; } }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        SubmitEvent endEditEvent = new SubmitEvent();
        /// <summary>
        /// Unlike Unity's InputField, this event has no public onValueChanged property, so no code
        /// outside the class can add listeners to it.
        /// </summary>
        OnChangeEvent changeEvent = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return endEditEvent; } set { endEditEvent = value; } }
        public int characterLimit { get; set; }
        /// The Text that shows what was typed (set by the scene).
        public Text textComponent;
        /// Setting a different text shows it in textComponent and sends onValueChanged.
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == this.value) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                changeEvent.Invoke(v);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        /// <summary>
        /// min stays 0 because there is no minValue to set, unlike Unity's Slider, so the range
        /// always runs between 0 and maxValue.
        /// </summary>
        float min, max = 1f, current;
        bool whole;
        /// <summary>
        /// Unity exposes this as onValueChanged, but here it has no public accessor, so no code
        /// outside the class can listen to value changes.
        /// </summary>
        SliderEvent changeEvent = new SliderEvent();
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }
        /// Kept between minValue and maxValue (rounded with wholeNumbers); a change sends onValueChanged.
        public float value { get { return whole ? Mathf.Round(current) : current; } set { Set(value); } }
        void Set(float v)
        {
            float lo = Math.Min(min, max), hi = Math.Max(min, max);
            v = Mathf.Clamp(v, lo, hi);
            if (whole) v = Mathf.Round(v);
            if (current == v) return;
            current = v;
            changeEvent.Invoke(v);
        }
    }
}

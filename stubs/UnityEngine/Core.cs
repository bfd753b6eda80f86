// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): a plain object tree with components and the life cycle that the engine loop
// (Engine.cs) drives. Not Unity: only what Fenlevel's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public override string ToString() { return name; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// An original that is neither a GameObject nor a Component, such as a ScriptableObject,
        /// comes back as the same instance in this stub, unlike Unity, which returns a copy.
        /// </summary>
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, null, null, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        /// <summary>Destroyed at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0f) Engine.destroyQueue.Add(obj);
            else Engine.Schedule(Time.time + t, () => Destroy(obj));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The whole root of a child object or its component is kept here, while Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning for any other.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() is empty in this
        /// stub, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.tag == t; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner != null && owner.activeInHierarchy && mb.awoken)
                    mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // There is no check for an inactive object: Unity refuses to start a coroutine on an
            // inactive GameObject and logs an error, while this stub starts it.
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

        /// <summary>Calls a message method by name, private ones too, as Unity does.</summary>
        internal bool Call(string method, object arg = null)
        {
            foreach (var m in Messages(GetType(), method))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                object result;
                try { result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
                if (result is IEnumerator routine) StartCoroutine(routine);
                return true;
            }
            return false;
        }

        static readonly Dictionary<(Type, string), List<MethodInfo>> messages = new Dictionary<(Type, string), List<MethodInfo>>();

        /// <summary>The methods of that name and at most one parameter, the most derived first; looked up once a type.</summary>
        static List<MethodInfo> Messages(Type type, string method)
        {
            if (messages.TryGetValue((type, method), out var found)) return found;
            found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == method && m.GetParameters().Length <= 1));
            messages[(type, method)] = found;
            return found;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, where Unity gives a plain Transform
            // to objects made in code.
            tr = new RectTransform();
            tr.owner = this;
            components.Add(tr);
            Engine.roots.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag that is not defined in the
        /// project, and its CompareTag logs an error for one.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        internal void SetActiveQuiet(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy) Engine.ActivationChanged(this, !wasActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour) InitSerializedFields(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Awaken(mb);
            return c;
        }

        /// <summary>As Unity's serializer does: null serialized strings, arrays, lists and [Serializable] classes start empty.</summary>
        static void InitSerializedFields(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(target, Activator.CreateInstance(ft));
                }
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return tr.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour receives passes silently here, unlike Unity's default
            // SendMessageOptions.RequireReceiver, which logs an error.
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) mb.Call(methodName, value);
        }

        /// <summary>A path "a/b" is looked up from a root object; a plain name anywhere. Active objects only.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                string first = path.Split('/')[0];
                foreach (var root in Engine.roots.ToList())
                {
                    if (root.destroyed || root.name != first) continue;
                    var t = path.Length == first.Length ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Awake and OnEnable are not called on the new instance in this stub, unlike Unity's
        /// CreateInstance, which calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    /// <summary>Copies an object tree and what the engine serializes of its components, pointing references inside the copied tree at the copies.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays = true)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(src, map);
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            Engine.AwakenTree(copy);
            return original is Component oc ? map[oc] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// The engine's own components (UnityEngine types) keep all their state; a script's fields are copied as Unity's
        /// serializer keeps them: public or [SerializeField] fields of serializable types, [Serializable] classes deep.
        /// Every other field keeps the copy's own initial value.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool engine = (t.Namespace ?? "").StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "awoken" || f.Name == "started" || f.Name == "coroutines" || (!engine && !Serialized(f))) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && SerializedType(f.FieldType, true);
        }

        /// <summary>Primitives, strings, enums, the engine's structs, objects, [Serializable] classes and structs, and one-level arrays and lists of these.</summary>
        static bool SerializedType(Type t, bool list)
        {
            if (t.IsArray) return list && t.GetArrayRank() == 1 && SerializedType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return list && SerializedType(t.GetGenericArguments()[0], false);
            // Engine structs other than these six, such as Vector4 or LayerMask, are left out, so
            // such fields keep the copy's initial value, while Unity's serializer copies them.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)
                || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Bounds)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System"));
        }

        /// <summary>A field's value for the copy: references into the copied tree point at the copies; arrays, lists and [Serializable] classes are new.</summary>
        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : v;
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList src && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in src) copy.Add(Copy(e, map));
                return copy;
            }
            if (v is UnityEngine.Events.UnityEventBase ev) { ev = (UnityEngine.Events.UnityEventBase)ev.Clone(); ev.RemapTargets(map); return ev; }
            if (v is ICloneable cl && !(v is string) && !(v is Delegate)) return cl.Clone();
            if (v == null || v.GetType().IsEnum || (v.GetType().Namespace ?? "").StartsWith("System") || !v.GetType().IsDefined(typeof(SerializableAttribute), false)) return v;
            // The copy takes the value's runtime type, while Unity's serializer, without
            // SerializeReference, rebuilds it as the field's declared type and drops a subclass's
            // own fields.
            var deep = Activator.CreateInstance(v.GetType(), true);
            for (Type t = v.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(deep, Copy(f.GetValue(v), map));
            return deep;
        }
    }
}

// Stand-in for Unity's scenes, Resources and AssetBundles. A scene, a Resources prefab and a
// mission's `.game` bundle are all plain text lists in one format (see README, "Scene lists"):
//   Name | tag=T inactive pos=x,y,z rot=x,y,z scale=x,y,z     an object; children are indented 2 more
//     +TypeName | disabled                                     a component on it
//       member = value                                         a field or property of that component
//   !Type name                                                 (top level) a blank asset: sprite, clip, ...
// Values: text, numbers, true/false, enum names, x,y,z vectors, [a; b] lists, @Root/Child/... for an
// object of the same file (or its component of the member's type), res:Path for a Resources asset,
// and for UnityEvents @Path:Type.Method(argument) entries separated by ';'.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes, Resources prefabs and asset bundles are built here from text lists instead of
    /// Unity's serialized assets. AssetFile.Read creates each listed object and component while
    /// Engine.building is set. It sets member values only after the whole file is read, so @
    /// references can point at objects listed later. It then takes prefab and bundle roots back out
    /// of Engine.roots. LoadScene only records a name; the scene is built when LoadPending runs,
    /// which first destroys every root not kept on load. LoadSceneMode has only Single, where Unity
    /// also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        static string pending;

        /// <summary>Stand-in entry: raised after a scene is built, for the start to print.</summary>
        public static event Action<Scene> Loaded;
        /// <summary>Raised after a scene's objects have woken (Awake, OnEnable), before their Start.</summary>
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { pending = sceneName; }
        /// <summary>
        /// The mode is ignored: the new scene always replaces the old one, where Unity can also add
        /// a scene additively.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; }
        public static void LoadScene(int sceneBuildIndex)
        {
            var list = BuildList();
            if (sceneBuildIndex < 0 || sceneBuildIndex >= list.Length) Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
            else pending = list[sceneBuildIndex];
        }

        static string[] BuildList()
        {
            string file = Path.Combine(Engine.AssetsPath, "Scenes", "build.txt");
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "").ToArray() : new string[0];
        }

        /// <summary>Builds the pending scene at the end of a frame: the old scene's objects go, DontDestroyOnLoad ones stay.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            string file = Path.Combine(Engine.AssetsPath, "Scenes", sceneName + ".scene");
            if (!File.Exists(file)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return; }
            foreach (var root in Engine.roots.Where(r => !r.keepOnLoad).ToList()) Engine.DestroyNow(root);
            active = new Scene { name = sceneName, buildIndex = Array.IndexOf(BuildList(), sceneName) };
            var objects = AssetFile.Read(file, false).Values.OfType<GameObject>().ToList();
            Loaded?.Invoke(active);
            foreach (var go in objects) Engine.AwakenTree(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset() { active = default(Scene); pending = null; sceneLoaded = null; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>Reads src/Assets/Resources/PATH.*: a .prefab list, or a blank placeholder of the asked type; null when nothing is there.</summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Engine.AssetsPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f.EndsWith(".prefab") ? 0 : 1).FirstOrDefault() : null;
            if (file == null) return null;
            if (!cache.TryGetValue(file + "|" + type.Name, out Object asset))
            {
                if (file.EndsWith(".prefab")) asset = AssetFile.Read(file, true).Values.FirstOrDefault();
                else
                {
                    Type t = type != typeof(Object) ? type : AssetFile.TypeByExtension(Path.GetExtension(file));
                    asset = AssetFile.Placeholder(t, Path.GetFileNameWithoutExtension(file));
                    // Only a TextAsset gets the file's content. Any other non-prefab file gives an
                    // empty object carrying just a name, where Unity imports the file's data.
                    if (asset is TextAsset ta) ta.text = File.ReadAllText(file);
                }
                cache[file + "|" + type.Name] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var objects = Engine.AllObjects().ToList();
            if (typeof(T) == typeof(GameObject)) return objects.Cast<T>().ToArray();
            // Only components of the objects Engine.AllObjects yields are searched. So asset types
            // such as Material or AudioClip give an empty array, where Unity's
            // FindObjectsOfTypeAll also returns loaded assets.
            return objects.SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }
        internal static void ClearCache() { cache.Clear(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>A mission's `.game` file: a list of named assets in the scene-list format.</summary>
    public class AssetBundle : Object
    {
        Dictionary<string, Object> assets;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { name = Path.GetFileName(path), assets = AssetFile.Read(path, true) };
        }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            return assets.TryGetValue(name, out Object a) && type.IsInstanceOfType(a) ? a : null;
        }
        /// <summary>
        /// The asset is looked up at once, when the request is made, where Unity loads it in the
        /// background.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest { asset = LoadAsset<T>(name) }; }
        /// <summary>
        /// The argument is ignored: assets already taken from the bundle stay usable, where Unity
        /// destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    /// <summary>Reads the plain scene/prefab/bundle format into objects.</summary>
    static class AssetFile
    {
        class Pending { public object Target; public MemberInfo Member; public string Value; }

        public static Type TypeByExtension(string ext)
        {
            switch (ext.ToLowerInvariant())
            {
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                case ".controller": return typeof(RuntimeAnimatorController);
                case ".txt": case ".json": return typeof(TextAsset);
                default: return typeof(Sprite);
            }
        }

        public static Object Placeholder(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>The file's top-level objects and assets by name. Prefabs and bundle assets stay out of the scene.</summary>
        public static Dictionary<string, Object> Read(string file, bool asAssets)
        {
            var result = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            var stack = new List<KeyValuePair<int, GameObject>>();
            var pending = new List<Pending>();
            var roots = new List<GameObject>();
            Component component = null;
            int componentIndent = -1;
            bool wasBuilding = Engine.building;
            Engine.building = true;
            try
            {
                foreach (var raw in File.ReadAllLines(file))
                {
                    string trimmed = raw.Trim();
                    if (trimmed == "" || trimmed.StartsWith("#")) continue;
                    int indent = raw.Length - raw.TrimStart().Length;
                    if (component != null && indent > componentIndent)
                    {
                        int eq = trimmed.IndexOf(" = ", StringComparison.Ordinal);
                        if (eq < 0) throw new FormatException(file + ": expected 'member = value': " + trimmed);
                        string memberName = trimmed.Substring(0, eq).Trim();
                        var member = FindMember(component.GetType(), memberName) ?? throw new FormatException(file + ": " + component.GetType().Name + " has no " + memberName);
                        pending.Add(new Pending { Target = component, Member = member, Value = trimmed.Substring(eq + 3).Trim() });
                        continue;
                    }
                    component = null;
                    string head = trimmed, attrs = "";
                    int bar = trimmed.IndexOf(" | ", StringComparison.Ordinal);
                    if (bar >= 0) { head = trimmed.Substring(0, bar).Trim(); attrs = trimmed.Substring(bar + 3); }
                    if (head.StartsWith("!") && indent == 0)
                    {
                        int sp = head.IndexOf(' ');
                        string assetName = head.Substring(sp + 1).Trim();
                        // As in Unity, an asset looked up by its file name ("1_1.controller") is named without the extension.
                        var asset = Placeholder(FindType(head.Substring(1, sp - 1)), Path.GetExtension(assetName) == ".controller" ? Path.GetFileNameWithoutExtension(assetName) : assetName);
                        result[assetName] = asset;
                        continue;
                    }
                    while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                    if (head.StartsWith("+"))
                    {
                        if (stack.Count == 0) throw new FormatException(file + ": component outside an object: " + trimmed);
                        var owner = stack[stack.Count - 1].Value;
                        Type type = FindType(head.Substring(1));
                        component = type == typeof(Transform) || type == typeof(RectTransform) ? owner.transform : owner.AddComponent(type);
                        componentIndent = indent;
                        if (attrs.Contains("disabled") && component is Behaviour b) b.enabled = false;
                        continue;
                    }
                    var go = new GameObject(head);
                    if (stack.Count > 0) go.transform.SetParent(stack[stack.Count - 1].Value.transform, false);
                    else { roots.Add(go); result[head] = go; }
                    ApplyAttributes(go, attrs);
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                }
                foreach (var p in pending) SetMember(p.Target, p.Member, p.Value, roots);
            }
            finally { Engine.building = wasBuilding; }
            if (asAssets) foreach (var r in roots) Engine.roots.Remove(r);
            return result;
        }

        static void ApplyAttributes(GameObject go, string attrs)
        {
            foreach (var a in attrs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = a.IndexOf('=');
                string key = eq < 0 ? a : a.Substring(0, eq), value = eq < 0 ? "" : a.Substring(eq + 1);
                switch (key)
                {
                    case "inactive": go.SetActiveQuiet(false); break;
                    case "tag": go.tag = value; break;
                    case "layer": go.layer = int.Parse(value); break;
                    case "pos": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), value, null); break;
                    case "rot": go.transform.localRotation = Quaternion.Euler((Vector3)Parse(typeof(Vector3), value, null)); break;
                    case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), value, null); break;
                    default: throw new FormatException("unknown attribute " + a);
                }
            }
        }

        static bool assembliesLoaded;

        /// <summary>A type by full or plain name, from the program's assemblies (loaded on first use, as the player does).</summary>
        public static Type FindType(string name)
        {
            if (!assembliesLoaded)
            {
                assembliesLoaded = true;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name).ToList();
                foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    if (!loaded.Contains(Path.GetFileNameWithoutExtension(dll)))
                        try { Assembly.LoadFrom(dll); } catch (BadImageFormatException) { }
            }
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } });
            return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t))
                ?? throw new FormatException("unknown type " + name);
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(name, flags);
                if (f != null) return f;
                var p = t.GetProperty(name, flags);
                if (p != null && (p.CanWrite || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(p.PropertyType))) return p;
            }
            return null;
        }

        static void SetMember(object target, MemberInfo member, string value, List<GameObject> roots)
        {
            Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
            {
                var ev = member is FieldInfo fi ? fi.GetValue(target) : ((PropertyInfo)member).GetValue(target);
                foreach (var entry in SplitList(value)) AddListener(ev, entry, roots);
                return;
            }
            object v = Parse(type, value, roots);
            if (member is FieldInfo field) field.SetValue(target, v);
            else ((PropertyInfo)member).SetValue(target, v);
        }

        /// <summary>"@Path:Type.Method(arg)": a scene-set call of that component's method, with the given argument or the event's own.</summary>
        static void AddListener(object ev, string entry, List<GameObject> roots)
        {
            int colon = entry.IndexOf(':'), paren = entry.IndexOf('(');
            string call = paren < 0 ? entry.Substring(colon + 1) : entry.Substring(colon + 1, paren - colon - 1);
            var go = (GameObject)Parse(typeof(GameObject), entry.Substring(0, colon), roots);
            int dot = call.LastIndexOf('.');
            Type ctype = FindType(call.Substring(0, dot));
            Object target = ctype == typeof(GameObject) ? go : go.GetComponent(ctype) ?? throw new FormatException("no " + ctype.Name + " on " + entry);
            var e = (UnityEngine.Events.UnityEventBase)ev;
            if (paren < 0) { e.AddPersistentListener(target, call.Substring(dot + 1)); return; }
            string arg = entry.Substring(paren + 1, entry.LastIndexOf(')') - paren - 1).Trim();
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == call.Substring(dot + 1) && m.GetParameters().Length == 1);
            e.AddPersistentListener(target, method.Name, Parse(method.GetParameters()[0].ParameterType, arg, roots));
        }

        static IEnumerable<string> SplitList(string value)
        {
            string v = value.Trim();
            if (v.StartsWith("[") && v.EndsWith("]")) v = v.Substring(1, v.Length - 2);
            return v.Split(';').Select(s => s.Trim()).Where(s => s != "");
        }

        static float F(string s) { return float.Parse(s.Trim(), CultureInfo.InvariantCulture); }

        public static object Parse(Type type, string value, List<GameObject> roots)
        {
            if (value == "null") return null;
            if (type == typeof(string)) return value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\"") ? value.Substring(1, value.Length - 2) : value;
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type.IsPrimitive) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector3)) { var p = value.Split(','); return new Vector3(F(p[0]), F(p[1]), p.Length > 2 ? F(p[2]) : 0f); }
            if (type == typeof(Vector2)) { var p = value.Split(','); return new Vector2(F(p[0]), F(p[1])); }
            if (type == typeof(Quaternion)) return Quaternion.Euler((Vector3)Parse(typeof(Vector3), value, roots));
            if (type == typeof(Color)) { var p = value.Split(','); return new Color(F(p[0]), F(p[1]), F(p[2]), p.Length > 3 ? F(p[3]) : 1f); }
            if (type.IsArray)
            {
                var items = SplitList(value).Select(s => Parse(type.GetElementType(), s, roots)).ToList();
                var arr = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var s in SplitList(value)) list.Add(Parse(type.GetGenericArguments()[0], s, roots));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value.StartsWith("res:")) return Resources.Load(value.Substring(4), type == typeof(Transform) ? typeof(GameObject) : type);
                if (value.StartsWith("@"))
                {
                    var go = Resolve(value.Substring(1), roots) ?? throw new FormatException("no object at " + value);
                    if (type == typeof(GameObject) || type == typeof(Object)) return go;
                    return go.GetComponent(type) ?? throw new FormatException("no " + type.Name + " on " + value);
                }
                return Placeholder(type, value);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static GameObject Resolve(string path, List<GameObject> roots)
        {
            string first = path.Split('/')[0];
            foreach (var r in roots.Concat(Engine.roots.Where(g => !roots.Contains(g))))
            {
                if (r.destroyed || r.name != first) continue;
                var t = path.Length == first.Length ? r.transform : r.transform.Find(path.Substring(first.Length + 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }
}

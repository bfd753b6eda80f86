// Stand-in for the Unity player loop: the frame loop that the start (host/) and the tests drive,
// message calls by name, coroutines and their yield instructions, Time, Input, Screen.
// Engine and Input's setters are stand-in-only entries; everything else has Unity's shape.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<System.Threading.Tasks.Task> work = new List<System.Threading.Tasks.Task>();
        internal static bool building;

        /// <summary>The folder of the app's non-code assets (Scenes/, Resources/, StreamingAssets/).</summary>
        public static string AssetsPath { get; set; } = "src/Assets";

        /// <summary>Queues an action from any thread; it runs at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }
        /// <summary>Background work (HTTP) that the next frame waits for, so that runs are repeatable.</summary>
        public static void Track(System.Threading.Tasks.Task task) { lock (work) work.Add(task); }
        internal static void Schedule(float time, Action action) { timers.Add(new KeyValuePair<float, Action>(time, action)); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return roots.ToList().Where(r => !r.destroyed).SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject);
        }
        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds, float dt = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        /// <summary>One frame: posted actions, timers, Start, FixedUpdate, OnMouseDown, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame(float dt = 0.05f)
        {
            System.Threading.Tasks.Task[] pending;
            lock (work) { pending = work.ToArray(); work.Clear(); }
            System.Threading.Tasks.Task.WaitAll(pending.Select(t => t.ContinueWith(_ => { })).ToArray(), TimeSpan.FromSeconds(15));
            while (posted.TryDequeue(out Action a)) Guard(a);
            Time.Advance(dt);
            foreach (var timer in timers.Where(t => t.Key <= Time.time).ToList()) { timers.Remove(timer); Guard(timer.Value); }
            foreach (var mb in LiveBehaviours().Where(m => m.enabled && m.awoken && !m.started && !m.destroyed))
            {
                mb.started = true;
                mb.Call("Start");
            }
            CallAll("FixedUpdate");
            // As in Unity, a press of mouse button 0 sends OnMouseDown to the nearest collider under the pointer.
            if (Input.GetMouseButtonDown(0) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                hit.collider.gameObject.SendMessage("OnMouseDown");
            CallAll("Update");
            StepCoroutines(false);
            CallAll("LateUpdate");
            // As in Unity, destroyed objects go after the update loop, before WaitForEndOfFrame resumes.
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            StepCoroutines(true);
            Input.EndFrame();
            SceneManager.LoadPending();
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void CallAll(string message)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.enabled && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call(message);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var mb in AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && co.Ready(endOfFrame)) co.Step();
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken || building) return;
            mb.awoken = true;
            mb.Call("Awake");
            if (mb.enabled && !mb.destroyed) mb.Call("OnEnable");
        }

        internal static void AwakenTree(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                var g = t.gameObject;
                if (nowActive != g.activeInHierarchy) continue;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) { if (!mb.awoken) Awaken(mb); else if (mb.enabled) mb.Call("OnEnable"); }
                    else if (mb.awoken)
                    {
                        mb.StopAllCoroutines();
                        if (mb.enabled) mb.Call("OnDisable");
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                foreach (var t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) mb.Call("OnDisable");
                if (mb.awoken) mb.Call("OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Drops every object, timer and input: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToList()) DestroyNow(root);
            roots.Clear(); destroyQueue.Clear(); timers.Clear();
            while (posted.TryDequeue(out _)) { }
            Time.Reset();
            Input.Release();
            Input.EndFrame();
            SceneManager.Reset();
            Resources.ClearCache();
        }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    /// <summary>A running coroutine: nested IEnumerators run inside it; it resumes when what it waits on is done.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        int yieldFrame;
        internal bool done;
        internal IEnumerator Routine { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= yieldFrame) return false;
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt - 1e-5f;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    /// <summary>Input state for one frame; the start sets it (Press, Tap, Hold) and it clears at the end of the frame, but for a held touch.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        static Touch[] frameTouches = new Touch[0];
        static bool held;

        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButton(int button) { return buttons.Contains(button) || (button == 0 && held); }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return frameTouches; } }

        /// <summary>Stand-in entry: the key is down during the next frame; Mouse0 and Mouse1 are the mouse buttons, as in Unity.</summary>
        public static void Press(KeyCode key) { keys.Add(key); if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse1) buttons.Add(key - KeyCode.Mouse0); }
        /// <summary>Stand-in entry: a click and a touch at this screen point during the next frame.</summary>
        public static void Tap(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            buttons.Add(0);
            frameTouches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
        }
        /// <summary>Stand-in entry: mouse button 0 and one touch go down at this screen point and stay down, the touch Stationary after its first frame, until Release.</summary>
        public static void Hold(float x, float y)
        {
            Tap(x, y);
            held = true;
        }
        /// <summary>Stand-in entry: the held touch moves to this screen point during the next frame (phase Moved, with its deltaPosition).</summary>
        public static void Move(float x, float y)
        {
            var to = new Vector2(x, y);
            frameTouches = new[] { new Touch { position = to, deltaPosition = to - (Vector2)mousePosition, phase = TouchPhase.Moved } };
            mousePosition = new Vector3(x, y, 0);
        }
        /// <summary>Stand-in entry: the held touch ends during the next frame (phase Ended) and mouse button 0 is up.</summary>
        public static void Release()
        {
            held = false;
            frameTouches = new[] { new Touch { position = mousePosition, phase = TouchPhase.Ended } };
        }
        internal static void EndFrame()
        {
            keys.Clear(); buttons.Clear();
            frameTouches = held ? new[] { new Touch { position = mousePosition, phase = TouchPhase.Stationary } } : new Touch[0];
        }
    }
}

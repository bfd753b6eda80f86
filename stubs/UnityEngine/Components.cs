// Stand-in for Unity's physics, rendering, audio, animation and camera components and assets, written for Fenlevel's scripts: they keep state only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---- physics ----
    public class Rigidbody : Component
    {
        /// <summary>
        /// The components here keep the values scripts set and derive a few results from them:
        /// collider bounds, camera rays, and whether a sound or particle system still plays by
        /// Time.time. Nothing here is simulated or drawn.
        /// </summary>
        RigidbodyConstraints constraintFlags;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyConstraints constraints { get { return constraintFlags; } set { constraintFlags = value; } }
        public bool freezeRotation
        {
            get { return (constraintFlags & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) constraintFlags |= RigidbodyConstraints.FreezeRotation;
                else constraintFlags &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public void WakeUp() { }

        const float FixedStep = 0.02f;   // Unity's default fixed time step: a continuous force acts over one step
        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: return v;
                case ForceMode.Impulse: return v / mass;
                case ForceMode.Acceleration: return v * FixedStep;
                default: return v * (FixedStep / mass);
            }
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // Velocity changes at once, where Unity applies the force in its next physics step.
            // The step is fixed at 0.02 s whatever the fixed time step is set to.
            velocity += Change(force, mode, mass);
        }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            // The change is divided by mass, where Unity divides torque by the body's inertia
            // tensor.
            angularVelocity += Change(torque, mode, mass);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// World-space box around the collider; a plain Collider is a point at its transform.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// World-space axis-aligned box around a local box (centre, half size) of this transform.
        internal Bounds WorldBox(Vector3 localCenter, Vector3 localExtents)
        {
            Vector3 e = Vector3.Scale(transform.lossyScale, localExtents);
            Quaternion r = transform.rotation;
            Vector3 ax = Abs(r * Vector3.right) * Math.Abs(e.x), ay = Abs(r * Vector3.up) * Math.Abs(e.y), az = Abs(r * Vector3.forward) * Math.Abs(e.z);
            return new Bounds(transform.TransformPoint(localCenter), (ax + ay + az) * 2f);
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// enabled is not consulted, where Unity gives an empty box for a disabled collider.
        /// </summary>
        public override Bounds bounds { get { return WorldBox(center, size * 0.5f); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Each axis of the radius is scaled by that axis of lossyScale, so a non-uniform scale
        /// gives an ellipsoid's box, where Unity scales the radius by the largest axis.
        /// </summary>
        public override Bounds bounds { get { return WorldBox(center, Vector3.one * radius); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// 0 = X, 1 = Y, 2 = Z.
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                float h = Math.Max(height * 0.5f, radius);
                var e = new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius);
                return WorldBox(center, e);
            }
        }
    }

    /// What OnCollisionEnter gets; the start builds it from the other object's collider.
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    // ---- rendering ----
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        /// Every shader name is found: there is no build to leave one out.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        internal Component instancedFor;   // the renderer whose own copy this is
        public Material() { }
        public Material(Material source)
        {
            // Only name, shader and colour are copied, where Unity copies every property of the
            // source.
            name = source.name; shader = source.shader; color = source.color;
        }
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
    }

    public class Sprite : Object { }

    public sealed class Mesh : Object
    {
        internal Component instancedFor;
        public Mesh() { }
        internal Mesh(Mesh source) { name = source.name + " Instance"; bounds = source.bounds; }
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        /// Reading mesh gives this filter its own copy, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh { instancedFor = this };
                else if (shared.instancedFor != this) shared = new Mesh(shared) { instancedFor = this };
                return shared;
            }
            set { shared = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        public bool enabled { get; set; } = true;

        Material Own(int i)
        {
            Material m = shared[i];
            if (m == null) shared[i] = m = new Material { name = "Default-Material (Instance)", instancedFor = this };
            else if (m.instancedFor != this) shared[i] = m = new Material(m) { name = m.name + " (Instance)", instancedFor = this };
            return m;
        }
        /// Reading material gives this renderer its own copy, as Unity does; a renderer without one gets a blank one.
        public Material material
        {
            get { if (shared.Length == 0) shared = new Material[1]; return Own(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; }
        }
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float startTime;
        /// Set by the scene; a looping system plays until stopped, another one for duration seconds.
        internal bool loop = true;
        internal float duration = 5f;

        public bool isPlaying { get { return playing && (loop || Time.time - startTime < duration); } }
        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in Systems(withChildren))
            {
                if (!p.isPlaying) { p.startTime = Time.time; p.playing = true; }
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) p.playing = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        /// The camera tagged MainCamera, else the first enabled camera in the scene.
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // With no enabled camera tagged MainCamera, the first enabled camera is returned,
                // where Unity returns null.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        /// A ray through a screen pixel of a plain pinhole camera at this transform.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = pixelWidth > 0 ? p.x / pixelWidth * 2f - 1f : 0f, ny = pixelHeight > 0 ? p.y / pixelHeight * 2f - 1f : 0f;
            if (orthographic)
            {
                Vector3 o = transform.position + transform.right * (nx * orthographicSize * aspect) + transform.up * (ny * orthographicSize);
                return new Ray(o + transform.forward * nearClipPlane, transform.forward);
            }
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3(nx * h * aspect, ny * h, 1f);
            // The ray starts at the camera's position, where Unity's perspective ray starts on the
            // near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    // ---- audio ----
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// Playing ends when the clip's length (at the current pitch) has gone by, unless it loops.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                float elapsed = (Time.time - startTime) * Math.Abs(pitch);
                // A clip whose length was never set has 0 here. Such a clip counts as playing only
                // while Time.time still equals the start time, where Unity takes the length from
                // the audio data.
                return loop || elapsed <= 0f || elapsed < clip.length;
            }
        }
        public float time
        {
            get
            {
                if (!isPlaying || clip == null || clip.length <= 0f) return 0f;
                float t = (Time.time - startTime) * Math.Abs(pitch);
                return loop ? t % clip.length : t;
            }
        }
        public void Play() { if (clip == null) return; playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
    }

    // ---- animation ----
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    /// A controller as the scene names it: its parameters and its states (name, length in seconds), the first state being the default one.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
        internal readonly List<KeyValuePair<string, float>> states = new List<KeyValuePair<string, float>>();
    }

    public struct AnimatorStateInfo
    {
        internal float stateLength;
        public float length { get { return stateLength; } }
        /// <summary>
        /// Always 1, where Unity reports the state's own speed.
        /// </summary>
        public float speed { get { return 1f; } }
    }

    public class Animator : Behaviour
    {
        /// Parameter values by name; cloned with the Animator on Instantiate.
        sealed class Values : Dictionary<string, object>, ICloneable
        {
            public Values() { }
            Values(Values v) : base(v) { }
            public object Clone() { return new Values(this); }
        }

        RuntimeAnimatorController controller;
        Values values = new Values();
        string stateName;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                values = new Values();
                stateName = value != null && value.states.Count > 0 ? value.states[0].Key : null;
            }
        }
        public AnimatorControllerParameter[] parameters
        {
            get { return controller == null ? new AnimatorControllerParameter[0] : controller.parameterList.ToArray(); }
        }

        public void SetBool(string name, bool value) { values[name] = value; }

        public void Play(string name) { Play(name, -1, float.NegativeInfinity); }
        public void Play(string name, int layer) { Play(name, layer, float.NegativeInfinity); }
        public void Play(string name, int layer, float normalizedTime)
        {
            // Layer and normalizedTime are ignored. Any name is taken, even one the controller
            // lacks, and that state then lasts 1 second, where Unity warns and stays in its
            // current state.
            stateName = name ?? CurrentState();
        }
        /// An unknown hash (0 included) restarts the current state.
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            var hit = controller?.states.FirstOrDefault(s => StringToHash(s.Key) == stateNameHash || StringToHash("Base Layer." + s.Key) == stateNameHash);
            Play(hit?.Key ?? CurrentState(), layer, normalizedTime);
        }

        /// A state the controller does not list lasts 1 second, like an empty state in Unity.
        string CurrentState() { return stateName ?? (controller != null && controller.states.Count > 0 ? controller.states[0].Key : ""); }
        float StateLength()
        {
            if (controller == null) return 0f;
            string current = CurrentState();
            foreach (var s in controller.states) if (s.Key == current) return s.Value;
            return 1f;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (controller == null) return default(AnimatorStateInfo);
            return new AnimatorStateInfo { stateLength = StateLength() };
        }

        /// CRC-32 of the name, as Unity's hashes are.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }
}

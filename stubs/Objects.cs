// Plain stand-in for UnityEngine (Unity cannot be had here): objects, components, game objects, transforms, bodies, colliders, collisions, camera, time and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, dying;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name + " (" + GetType().Name + ")";
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
        public static void Destroy(Object obj) => Host.Destroy(obj);
        /// <summary>
        /// Does nothing here; in Unity it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
        internal Object Copy() { var c = (Object)MemberwiseClone(); c.destroyed = c.dying = false; return c; }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => Host.Run(this, routine);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new();
        internal bool prefab, active = true;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Host.all.Add(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.p is null || transform.p.go.activeInHierarchy);
        internal bool IsPrefab => prefab || transform.p is not null && transform.p.go.IsPrefab;
        internal bool Live => !destroyed && !IsPrefab && activeInHierarchy;
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Host.AwakeTree(this); else Host.StopDead();
        }
        public bool CompareTag(string t) => tag == t;
        public Component GetComponent(Type t)
        {
            foreach (var c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m) Host.Awake(m);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// A message that no component answers is dropped silently here, while Unity's SendMessage
        /// by default logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null) => Host.Send(this, methodName, value);
        public Renderer renderer => GetComponent<Renderer>();
    }

    public class Transform : Component
    {
        internal Transform p;
        internal List<Transform> kids = new();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => p is null ? lp : p.TransformPoint(lp); set => lp = p is null ? value : p.InverseTransformPoint(value); }
        public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Transform parent
        {
            get => p;
            set
            {
                if (ReferenceEquals(p, value)) return;
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                p?.kids.Remove(this);
                p = value;
                p?.kids.Add(this);
                position = wp; rotation = wr;
                ls = p is null ? ws : Div(ws, p.lossyScale);
            }
        }
        static float D(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));
        public Vector3 TransformPoint(Vector3 v) { var w = lp + lr * Vector3.Scale(ls, v); return p is null ? w : p.TransformPoint(w); }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p is not null) v = p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void LookAt(Vector3 target)
        {
            var d = target - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor = Vector3.one;
        public float mass = 1;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 worldCenterOfMass => position + rotation * centerOfMass;
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        /// <summary>
        /// Moves the body only by its velocity and its angular velocity about the centre of mass;
        /// unlike Unity, there is no gravity, force, drag or collision response.
        /// </summary>
        internal void Step(float dt)
        {
            var c = worldCenterOfMass + velocity * dt;
            float a = angularVelocity.magnitude;
            if (a > 0) rotation = Quaternion.AngleAxis(a * dt * Mathf.Rad2Deg, angularVelocity / a) * rotation;
            position = c - rotation * centerOfMass;
        }
    }

    public class Collider : Component
    {
        public PhysicMaterial material;
    }

    public class PhysicMaterial : Object { }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Collision(GameObject other, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            gameObject = other; rigidbody = other.GetComponent<Rigidbody>();
            this.relativeVelocity = relativeVelocity; this.contacts = contacts;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        // The host's ground: a level plane at this height that Raycast hits, as a collider would; none by default.
        // The stand-in has no layers, and the level is all there is to hit, so the layer-mask overload finds it too.
        public static float groundHeight = float.NegativeInfinity;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
        {
            var d = direction.normalized;
            float t = (groundHeight - origin.y) / d.y;
            bool found = d.y < 0 && t >= 0 && t <= distance;
            hit = found ? new RaycastHit { point = origin + d * t, normal = Vector3.up, distance = t } : default;
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) => Raycast(origin, direction, out hit, distance);
        /// <summary>
        /// Does nothing, unlike Unity, where the two colliders stop colliding with each other.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main
        {
            get
            {
                foreach (var g in Host.all)
                    if (g.tag == "MainCamera" && g.Live)
                        foreach (var c in g.comps) if (c is Camera k && k.enabled && !k.destroyed) return k;
                return null;
            }
        }
        float Tan => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => (float)Screen.width / Screen.height;
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(0.5f + 0.5f * d.x / (d.z * Tan * Aspect), 0.5f + 0.5f * d.y / (d.z * Tan), d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var l = new Vector3((s.x / Screen.width * 2 - 1) * s.z * Tan * Aspect, (s.y / Screen.height * 2 - 1) * s.z * Tan, s.z);
            return transform.position + transform.rotation * l;
        }
    }

    public static class Time
    {
        internal static double t, ft, real;
        internal static float dt;
        internal static bool inFixed;
        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        /// <summary>
        /// Fixed at 0.02 and read-only here; Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float fixedTime => (float)ft;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Advances by 0.02 per Host frame rather than by real elapsed time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;
        public static int frameCount { get; internal set; }
        internal static void Reset() { t = ft = real = 0; dt = 0; inFixed = false; timeScale = 1; frameCount = 0; }
    }

    public class YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int frame;
        internal long seq;
        internal double until;
        internal List<Coroutine> waiters = new();
    }
}

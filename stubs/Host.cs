// Plain stand-in for UnityEngine (Unity cannot be had here): the host side - scene list, frame loop, messages, coroutines, cloning and destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> all = new();
        static readonly List<Coroutine> coroutines = new();
        static readonly List<Object> doomed = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static readonly Dictionary<Type, FieldInfo[]> fields = new();
        static long fixedSeq;
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static bool ThrowOnError;
        public static IEnumerable<GameObject> Objects => all.Where(g => !g.destroyed && !g.IsPrefab).ToArray();

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name) { prefab = true };
            all.Remove(g);
            return g;
        }

        public static void Reset()
        {
            foreach (var g in all)
                if (!g.IsPrefab) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            all.Clear(); coroutines.Clear(); doomed.Clear(); fixedSeq = 0;
            Time.Reset(); Input.Reset(); Physics.groundHeight = float.NegativeInfinity;
        }

        public static void Frame()
        {
            // Each frame advances game time by a fixed 0.02 seconds scaled by timeScale, and real
            // time by 0.02, unlike Unity, where both follow the wall clock; at timeScale 1 this
            // runs exactly one fixed step per frame.
            Time.real += 0.02; Time.frameCount++;
            Time.dt = 0.02f * Time.timeScale; Time.t += Time.dt;
            while (Time.ft + Time.fixedDeltaTime <= Time.t + 1e-6)
            {
                Time.ft += Time.fixedDeltaTime; Time.inFixed = true;
                try
                {
                    Each("FixedUpdate");
                    foreach (var g in all.ToArray())
                        if (g.Live) foreach (var c in g.comps.ToArray()) if (c is Rigidbody r && !r.destroyed) r.Step(Time.fixedDeltaTime);
                    fixedSeq++;
                    Resume(c => c.wait is WaitForFixedUpdate && c.seq < fixedSeq);
                }
                finally { Time.inFixed = false; }
            }
            Each("Update");
            Resume(c => c.wait is WaitForSeconds ? Time.t + 1e-6 >= c.until : c.wait is not WaitForFixedUpdate && c.frame < Time.frameCount);
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once per frame here, whereas Unity sends it for every GUI event,
            // usually several times a frame.
            Each("OnGUI");
            for (int i = 0; i < doomed.Count; i++) Kill(doomed[i]);
            doomed.Clear();
            Input.EndFrame();
        }

        static void Each(string msg)
        {
            foreach (var g in all.ToArray())
                if (g.Live)
                    foreach (var c in g.comps.ToArray())
                        if (c is MonoBehaviour m && m.enabled && !m.destroyed && g.Live)
                        {
                            if (!m.awoken) Awake(m);
                            if (!m.started) { m.started = true; Call(m, "Start"); }
                            Call(m, msg);
                        }
        }

        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
                m = x.GetMethods(Any).FirstOrDefault(i => i.Name == name && i.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }

        static void Fail(Exception e, Object who, string where)
        {
            if (ThrowOnError) ExceptionDispatchInfo.Capture(e).Throw();
            Console.Error.WriteLine(e.GetType().Name + " in " + who?.GetType().Name + "." + where + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Call(MonoBehaviour m, string name, object arg = null)
        {
            var mi = Find(m.GetType(), name);
            if (mi == null) return;
            object r;
            try { r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Fail(e.InnerException, m, name); return; }
            if (r is IEnumerator e2) Run(m, e2);
        }

        internal static void Send(GameObject g, string name, object arg)
        {
            if (!g.Live) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m && !m.destroyed) Call(m, name, arg);
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (m.awoken || !m.go.Live) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g.Live) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m) Awake(m);
            foreach (var k in g.transform.kids.ToArray()) AwakeTree(k.go);
        }

        internal static Coroutine Run(MonoBehaviour m, IEnumerator e)
        {
            var c = new Coroutine { owner = m, routine = e };
            if (!m.go.Live || m.destroyed)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because " + m.name + " is inactive");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { c.done = true; Fail(e, c.owner, "coroutine"); }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                foreach (var w in c.waiters.ToArray()) Step(w);
                c.waiters.Clear();
                return;
            }
            var y = c.wait = c.routine.Current;
            c.frame = Time.frameCount; c.seq = fixedSeq;
            if (y is WaitForSeconds s) c.until = Time.t + s.seconds;
            else if (y is Coroutine k) { if (k.done) Step(c); else k.waiters.Add(c); }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray()) if (!c.done && c.wait is not Coroutine && ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopDead()
        {
            foreach (var c in coroutines) if (c.owner.destroyed || c.owner.dying || !c.owner.go.Live) c.done = true;
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed || o.dying) return;
            o.dying = true;
            doomed.Add(o);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                g.dying = true;
                foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
                foreach (var c in g.comps.ToArray()) KillComp(c);
                g.destroyed = true;
                g.transform.p?.kids.Remove(g.transform);
                all.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { c.dying = false; return; }
                KillComp(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void KillComp(Component c)
        {
            if (c.destroyed) return;
            c.dying = true;
            if (c is MonoBehaviour m)
            {
                StopDead();
                if (m.awoken) Call(m, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Object Clone(Object o, Vector3 pos, Quaternion rot)
        {
            var root = o as GameObject ?? (o as Component)?.go;
            if (root is null) return o.Copy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = new List<GameObject>();
            Collect(root, src);
            foreach (var s in src)
            {
                var n = (GameObject)s.Copy();
                n.comps = new List<Component>(); n.prefab = false; map[s] = n;
                foreach (var sc in s.comps)
                {
                    var nc = (Component)sc.Copy();
                    nc.go = n; n.comps.Add(nc); map[sc] = nc;
                    if (nc is MonoBehaviour m) m.awoken = m.started = false;
                }
                n.transform = (Transform)map[s.transform];
            }
            foreach (var s in src)
            {
                var t = (Transform)map[s.transform];
                t.kids = s.transform.kids.ConvertAll(k => (Transform)map[k]);
                t.p = ReferenceEquals(s, root) ? null : (Transform)map[s.transform.p];
            }
            foreach (var n in map.Values) if (n is Component c && c is not Transform) Remap(c, map);
            var r = (GameObject)map[root];
            r.name += "(Clone)";
            r.transform.localPosition = pos; r.transform.localRotation = rot;
            foreach (var s in src) all.Add((GameObject)map[s]);
            foreach (var n in map.Values.ToArray()) if (n is Component c) c.OnCloned();
            AwakeTree(r);
            return (Object)map[o];
        }

        static void Collect(GameObject g, List<GameObject> l)
        {
            l.Add(g);
            foreach (var k in g.transform.kids) Collect(k.go, l);
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            var t = c.GetType();
            if (!fields.TryGetValue(t, out var fs))
            {
                var l = new List<FieldInfo>();
                for (var x = t; x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour); x = x.BaseType) l.AddRange(x.GetFields(Any));
                fields[t] = fs = l.ToArray();
            }
            foreach (var f in fs)
            {
                var v = f.GetValue(c);
                if (v is Object && map.TryGetValue(v, out var n)) f.SetValue(c, n);
                else if (v is Array a)
                {
                    var b = (Array)a.Clone();
                    var et = a.GetType().GetElementType();
                    if (a.Rank == 1 && (et == typeof(object) || typeof(Object).IsAssignableFrom(et)))
                        for (int i = 0; i < b.Length; i++)
                            if (b.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) b.SetValue(ne, i);
                    f.SetValue(c, b);
                }
            }
        }
    }
}

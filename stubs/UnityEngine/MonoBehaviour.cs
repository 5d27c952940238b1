// Stand-in for Unity's MonoBehaviour, coroutines and the player loop: messages by name, Invoke, coroutines, destroy, clone, scenes.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using Map = System.Collections.Generic.Dictionary<UnityEngine.Object, UnityEngine.Object>;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal override void OnAwake() { EngineCore.Message(this, "Awake"); }
        internal override void OnEnabled() { EngineCore.Message(this, "OnEnable"); }
        internal override void OnDisabled() { EngineCore.Message(this, "OnDisable"); }
        internal override void OnDestroyed() { EngineCore.Message(this, "OnDestroy"); }
        internal override void OnStart()
        {
            MethodInfo m = EngineCore.Method(GetType(), "Start");
            if (m != null && EngineCore.Call(this, m, null) is IEnumerator e) StartCoroutine(e);
        }

        public void Invoke(string methodName, float time) { EngineCore.invokes.Add(new EngineCore.Invocation { owner = this, name = methodName, due = Time.now + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineCore.invokes.Add(new EngineCore.Invocation { owner = this, name = methodName, due = Time.now + time, rate = repeatRate }); }
        public void CancelInvoke() { CancelInvoke(null); }
        public void CancelInvoke(string methodName) { foreach (EngineCore.Invocation v in EngineCore.invokes) if ((object)v.owner == this && (methodName == null || v.name == methodName)) v.dead = true; }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineCore.StartFor(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineCore.Method(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineCore.StartFor(this, EngineCore.Call(this, m, value) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in EngineCore.routines.ToArray()) if ((object)c.owner == this && c.name == methodName) EngineCore.Stop(c); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in EngineCore.routines.ToArray()) if ((object)c.owner == this && c.it == routine) EngineCore.Stop(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineCore.Stop(routine); }
        public void StopAllCoroutines() { foreach (Coroutine c in EngineCore.routines.ToArray()) if ((object)c.owner == this) EngineCore.Stop(c); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator it; internal string name; internal Coroutine parent, wait;
        internal bool done; internal int frame; internal double time, real; internal CustomYieldInstruction custom;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.real + time; }
        public override bool keepWaiting => Time.real < until;
    }

    // The engine's side: object lists, lifecycle, the frame loop, destroy, clone, scenes.
    internal static class EngineCore
    {
        internal sealed class Invocation { public MonoBehaviour owner; public string name; public double due; public float rate; public bool dead; }
        const double Eps = 1e-5;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Own = All | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Component> starts = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object o, double due)> destroys = new List<(Object, double)>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly HashSet<GameObject> builtSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int building, frame;
        internal static string activeScene = "", pendingScene;

        internal static GameObject GoOf(Object o) => o as GameObject ?? (o as Component)?.go;

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            // A method with one parameter also matches: the parameterless one wins, the most
            // derived type is searched first, and Call passes the argument or null. Unity rejects
            // parameters on Update and on Invoke targets.
            for (Type k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (MethodInfo x in k.GetMethods(Own))
                    if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1 && (m == null || x.GetParameters().Length < m.GetParameters().Length)) m = x;
            return methods[(t, name)] = m;
        }
        internal static object Call(object target, MethodInfo m, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }
        internal static bool Message(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            Call(c, m, arg); return true;
        }
        internal static bool Send(GameObject g, string name, object arg)
        {
            if (g.destroyed || !g.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) any |= Message(c, name, arg);
            return any;
        }
        internal static void Report(Exception e) { EngineHost.Exceptions.Add(e); Debug.LogException(e); }

        internal static IEnumerable<Object> Find(Type t, bool inactive)
        {
            if (t.IsAssignableFrom(typeof(GameObject)))
                for (int i = 0; i < objects.Count; i++) { GameObject g = objects[i]; if (!g.destroyed && !g.isAsset && (inactive || g.activeInHierarchy)) yield return g; }
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (t.IsInstanceOfType(c) && !c.destroyed && !c.go.isAsset && (inactive || c.go.activeInHierarchy)) yield return c;
            }
        }

        internal static Component Attach(GameObject g, Type t)
        {
            if (g.tr != null && g.tr.GetType() == t) return g.tr;
            Component c = (Component)Activator.CreateInstance(t, true);
            c.go = g;
            if (c is Transform nt)
            {
                Transform old = g.tr;
                if (old != null)
                {
                    nt.lp = old.lp; nt.lr = old.lr; nt.ls = old.ls; nt.par = old.par; nt.kids.AddRange(old.kids);
                    foreach (Transform k in nt.kids) k.par = nt;
                    if (old.par != null) old.par.kids[old.par.kids.IndexOf(old)] = nt;
                    g.comps[0] = nt; old.destroyed = true;
                }
                else g.comps.Add(nt);
                g.tr = nt;
            }
            else g.comps.Add(c);
            components.Add(c);
            if (building > 0) { c.deferred = true; if (builtSet.Add(g)) built.Add(g); }
            return c;
        }

        // Awake (first activation) then OnEnable/OnDisable for one object, and optionally its descendants.
        internal static void SyncObject(GameObject g, bool deep)
        {
            if (g.destroyed) return;
            bool act = g.activeInHierarchy;
            if (act && !g.isAsset)
                foreach (Component c in g.comps.ToArray())
                    if (!c.awoken && !c.deferred && !c.destroyed && g.activeInHierarchy) { c.awoken = true; c.OnAwake(); }
            foreach (Component c in g.comps.ToArray()) if (!c.destroyed) c.Sync();
            if (!g.activeInHierarchy) foreach (Coroutine r in routines.ToArray()) if (!r.done && (object)r.owner.go == g) Stop(r);
            if (deep) foreach (Transform k in g.tr.kids.ToArray()) SyncObject(k.go, true);
        }

        internal static void Build(Action a)
        {
            building++;
            try { a(); }
            finally
            {
                if (--building == 0)
                {
                    GameObject[] list = built.ToArray(); built.Clear(); builtSet.Clear();
                    foreach (GameObject g in list) foreach (Component c in g.comps) c.deferred = false;
                    foreach (GameObject g in list) if (!g.destroyed && !g.isAsset && g.activeInHierarchy) SyncObject(g, false);
                }
            }
        }

        internal static Coroutine StartFor(MonoBehaviour owner, IEnumerator it, string name)
        {
            if (it == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
            return StartRoutine(owner, it, name, null);
        }
        static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it, string name, Coroutine parent)
        {
            Coroutine c = new Coroutine { owner = owner, it = it, name = name, parent = parent };
            routines.Add(c); Advance(c); return c;
        }
        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.it.MoveNext(); } catch (Exception e) { Report(e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; return; }
            object y = c.it.Current;
            c.frame = frame + 1; c.time = c.real = double.MinValue; c.wait = null; c.custom = null;
            if (y is WaitForSeconds w) c.time = Time.now + w.seconds;
            else if (y is WaitForSecondsRealtime r) c.real = Time.real + r.waitTime;
            else if (y is CustomYieldInstruction cy) c.custom = cy;
            else if (y is Coroutine k) c.wait = k;
            else if (y is IEnumerator e) c.wait = StartRoutine(c.owner, e, null, c);
        }
        internal static void Stop(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine r in routines.ToArray()) if (r.parent == c && !r.done) Stop(r);
        }

        internal static void ScheduleDestroy(Object o, float t) { destroys.Add((o, Time.now + t)); }
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                DisableTree(g); KillTree(g);
                if ((object)g.tr.par != null) g.tr.par.kids.RemoveAll(k => ReferenceEquals(k, g.tr));
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component of GameObject is not allowed.");
            else if (o is Component c)
            {
                if (c.running) { c.running = false; c.OnDisabled(); }
                if (c.awoken && !c.destroyed) c.OnDestroyed();
                Kill(c); c.go.comps.RemoveAll(k => ReferenceEquals(k, c));
            }
            else o.destroyed = true;
        }
        static void DisableTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) if (c.running && !c.destroyed) { c.running = false; c.OnDisabled(); }
            foreach (Transform k in g.tr.kids.ToArray()) DisableTree(k.go);
        }
        static void KillTree(GameObject g)
        {
            foreach (Transform k in g.tr.kids.ToArray()) KillTree(k.go);
            foreach (Component c in g.comps.ToArray()) { if (c.awoken && !c.destroyed) c.OnDestroyed(); Kill(c); }
            g.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true; c.running = false;
            if (!(c is MonoBehaviour)) return;
            foreach (Invocation v in invokes) if ((object)v.owner == c) v.dead = true;
            foreach (Coroutine r in routines.ToArray()) if ((object)r.owner == c) r.done = true;
        }

        internal static Object Clone(Object orig, Transform parent, bool stays, bool posed, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(orig)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = GoOf(orig);
            // Anything other than a GameObject or component is copied shallowly, so the clone
            // shares arrays, lists and other reference fields with the original. Unity's
            // Instantiate copies the serialized data.
            if (src == null) { Object o = orig.ShallowCopy(); o.name = orig.name + "(Clone)"; return o; }
            if (Object.IsNull(parent)) parent = null;
            Map map = new Map(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            foreach (KeyValuePair<Object, Object> p in map) if (p.Key is Component c) CopyFields(c, (Component)p.Value, map);
            Transform t = root.tr, s = src.tr;
            if (parent != null) { t.par = parent; parent.kids.Add(t); }
            if (posed) { t.position = pos; t.rotation = rot; }
            else if (stays || parent == null) { t.position = s.position; t.rotation = s.rotation; }
            root.name = src.name + "(Clone)";
            if (building == 0 && root.activeInHierarchy) SyncObject(root, true);
            return map[orig];
        }
        static GameObject CloneTree(GameObject s, Map map)
        {
            GameObject g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            g.self = s.self; map[s] = g;
            foreach (Component c in s.comps) map[c] = Attach(g, c.GetType());
            g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.ls = s.tr.ls;
            foreach (Transform k in s.tr.kids) { GameObject kg = CloneTree(k.go, map); kg.tr.par = g.tr; g.tr.kids.Add(kg.tr); }
            return g;
        }
        static void CopyFields(Component s, Component d, Map map)
        {
            if (s is Behaviour sb) ((Behaviour)d).on = sb.on;
            for (Type t = s.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                bool eng = IsEngine(t);
                foreach (FieldInfo f in t.GetFields(Own))
                    if (eng ? !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType) : Serialized(f))
                        f.SetValue(d, CopyValue(f.GetValue(s), map, 0));
            }
        }
        static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static bool Serialized(FieldInfo f) => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Plain(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !IsList(e) && CanSerialize(e);
            if (t.IsValueType && IsEngine(t)) return true;
            return !t.IsAbstract && !t.IsArray && Plain(t);
        }
        static object CopyValue(object v, Map map, int depth)
        {
            // A null plain-class field stays null in the clone. Unity's serialization would give
            // the clone a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is UnityEventBase ev) return ev.CloneWith(x => x is Object xo && map.TryGetValue(xo, out Object xm) ? xm : x);
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (IsList(t)) { IList r = (IList)Activator.CreateInstance(t); foreach (object x in (IList)v) r.Add(CopyValue(x, map, depth + 1)); return r; }
            // The copy takes the value's runtime type, so a subclass instance stays a subclass.
            // Unity serializes such a field by its declared type and would drop the subclass's
            // extra fields.
            if (Plain(t))
            {
                object r = t.GetConstructor(All, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(Own))
                        if (Serialized(f)) f.SetValue(r, CopyValue(f.GetValue(v), map, depth + 1));
                return r;
            }
            return v;
        }

        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action b)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && (object)g.tr.par == null && !g.keep && !g.isAsset) DestroyNow(g);
            activeScene = name;
            Build(b);
        }

        internal static void Step(float dt)
        {
            // dt is used as given, with no clamp, whereas Unity caps deltaTime at
            // Time.maximumDeltaTime.
            Time.frameCount = ++frame;
            Time.unscaledDeltaTime = dt; Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime; Time.real += dt;
            Component[] st = starts.ToArray(); starts.Clear();
            foreach (Component c in st) { if (c.destroyed) continue; if (!c.running) { starts.Add(c); continue; } c.started = true; c.OnStart(); }
            // FixedUpdate and the physics step run exactly once per frame using the frame's delta.
            // Unity runs them zero or more times per frame at a fixed timestep.
            ForAll("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            ForAll("Update");
            Invocation[] inv = invokes.ToArray();
            Array.Sort(inv, (a, b) => a.due.CompareTo(b.due));
            foreach (Invocation v in inv)
                while (!v.dead && Time.now + Eps >= v.due)
                {
                    if (Object.IsNull(v.owner)) { v.dead = true; break; }
                    if (v.rate < 0) v.dead = true; else v.due += v.rate;
                    MethodInfo m = Method(v.owner.GetType(), v.name);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + v.owner.GetType().Name + "." + v.name + " couldn't be called.");
                    else Call(v.owner, m, null);
                    if (v.rate <= 0) break;
                }
            invokes.RemoveAll(v => v.dead);
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (Object.IsNull(c.owner)) { c.done = true; continue; }
                if (frame >= c.frame && Time.now + Eps >= c.time && Time.real + Eps >= c.real && (c.wait == null || c.wait.done) && (c.custom == null || !c.custom.keepWaiting)) Advance(c);
            }
            routines.RemoveAll(c => c.done);
            ForAll("LateUpdate");
            for (int pass = 0; pass < 8; pass++)
            {
                var due = destroys.FindAll(d => Time.now + Eps >= d.due);
                if (due.Count == 0) break;
                destroys.RemoveAll(d => Time.now + Eps >= d.due);
                foreach (var d in due) DestroyNow(d.o);
            }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            Input.EndFrame();
            Cleanup();
        }
        static void ForAll(string msg)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++) { Component c = components[i]; if (c.running && c.started && c is MonoBehaviour) Message(c, msg); }
        }
        static void Cleanup() { components.RemoveAll(c => c.destroyed); objects.RemoveAll(g => g.destroyed); }

        internal static void Reset()
        {
            building = 0; built.Clear(); builtSet.Clear(); pendingScene = null;
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && (object)g.tr.par == null) DestroyNow(g);
            while (objects.Exists(g => !g.destroyed)) foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
            foreach (KeyValuePair<string, Object> r in resources) r.Value.destroyed = true;
            objects.Clear(); components.Clear(); starts.Clear(); invokes.Clear(); routines.Clear(); destroys.Clear();
            scenes.Clear(); resources.Clear(); Physics.pairs.Clear();
            activeScene = ""; frame = 0;
        }
    }
}

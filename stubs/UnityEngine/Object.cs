// Stand-in for Unity's Object, Component, Behaviour, GameObject and Transform: fake null, find, instantiate, the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => id;
        internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineCore.ScheduleDestroy(obj, t); }
        /// <summary>
        /// A child's root is marked kept here, while Unity warns and keeps nothing when the target
        /// is not on a root GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { GameObject g = EngineCore.GoOf(target); if (g != null) g.transform.root.gameObject.keep = true; }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineCore.Clone(original, null, false, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineCore.Clone(original, parent, false, false, default, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineCore.Clone(original, parent, worldPositionStays, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineCore.Clone(original, null, true, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineCore.Clone(original, parent, true, true, position, rotation);
        public static Object Instantiate(Object original) => EngineCore.Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineCore.Clone(original, null, true, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { foreach (Object o in EngineCore.Find(type, false)) return o; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object { List<T> l = new List<T>(); foreach (Object o in EngineCore.Find(typeof(T), false)) l.Add((T)o); return l.ToArray(); }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(EngineCore.Find(type, false)).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, running, started, startQueued, deferred;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        internal virtual bool IsOn => true;
        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal virtual void OnDestroyed() { }
        internal virtual void OnStart() { }
        // Brings OnEnable/OnDisable in line with awake, active-in-hierarchy and enabled.
        internal void Sync()
        {
            bool want = awoken && !destroyed && !deferred && !go.isAsset && IsOn && go.activeInHierarchy;
            if (want == running) return;
            running = want;
            if (want) { if (!startQueued) { startQueued = true; EngineCore.starts.Add(this); } OnEnabled(); }
            else OnDisabled();
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled { get { return on; } set { if (on == value) return; on = value; Sync(); } }
        public bool isActiveAndEnabled => running;
        internal override bool IsOn => on;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, isAsset, keep;
        internal Transform tr;
        string tagName = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity logs an error and rejects layers outside 0 to 31.
        /// </summary>
        public int layer;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            EngineCore.objects.Add(this);
            EngineCore.Attach(this, typeof(Transform));
        }
        public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }
        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag not defined in its
        /// tag manager.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        public bool CompareTag(string t) => tagName == t;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (tr.par == null || tr.par.go.activeInHierarchy);
        public void SetActive(bool value) { if (self == value || destroyed) return; self = value; EngineCore.SyncObject(this, true); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type q in new[] { r.m_Type0, r.m_Type1 })
                    if (q != null && GetComponent(q) == null) AddComponent(q);
            Component c = EngineCore.Attach(this, t);
            if (!c.deferred && !isAsset && activeInHierarchy) { c.awoken = true; c.OnAwake(); c.Sync(); }
            return c;
        }
        public T GetComponent<T>() { foreach (Component c in comps) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type t) { foreach (Component c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(this, l, includeInactive); return l.ToArray(); }
        static void Collect<T>(GameObject g, List<T> l, bool all)
        {
            if (!all && !g.activeInHierarchy) return;
            foreach (Component c in g.comps) if (c is T t) l.Add(t);
            foreach (Transform k in g.tr.kids) Collect(k.go, l, all);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.par) foreach (Component c in t.go.comps) if (c is T x) return x;
            return default(T);
        }
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineCore.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// The whole argument is compared with each object's own name, so a path such as "Arm/Hand"
        /// never matches here, while Unity walks the hierarchy for names containing '/'.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineCore.objects) if (!g.destroyed && !g.isAsset && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Transform parent { get { return par; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (p == par) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            if (par != null) par.kids.Remove(this);
            par = p;
            if (p != null) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            EngineCore.SyncObject(go, true);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => kids.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, rather than
        /// the UnityException Unity throws.
        /// </summary>
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => new List<Transform>(kids).GetEnumerator();
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform hit = null;
                foreach (Transform k in t.kids) if (k.go.name == part) { hit = k; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value.normalized; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 position { get { return par == null ? lp : par.TransformPoint(lp); } set { lp = par == null ? value : par.InverseTransformPoint(value); } }
        public Quaternion rotation { get { return par == null ? lr : par.rotation * lr; } set { lr = (par == null ? value : Quaternion.Inverse(par.rotation) * value).normalized; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) { Vector3 v = lr * Vector3.Scale(ls, p) + lp; return par == null ? v : par.TransformPoint(v); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((par == null ? p : par.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp); }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void Translate(Vector3 t, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? TransformDirection(t) : t; }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
    }

    /// <summary>
    /// The body is empty, so none of Unity's RectTransform members (anchors, pivot, sizeDelta,
    /// rect) exist here; it behaves exactly as a Transform.
    /// </summary>
    public sealed class RectTransform : Transform
    {
    }

}

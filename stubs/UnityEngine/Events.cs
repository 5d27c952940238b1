// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent with runtime and persistent ("Inspector") listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistent = new List<Delegate>(), runtime = new List<Delegate>();
        public void RemoveAllListeners() { runtime.Clear(); }
        internal Delegate[] Calls()
        {
            List<Delegate> l = new List<Delegate>();
            foreach (Delegate d in persistent) if (!(d.Target is Object o) || o) l.Add(d);
            l.AddRange(runtime);
            return l.ToArray();
        }
        // A copy for a cloned object: persistent listeners aimed at the clone's parts, runtime listeners dropped.
        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in persistent)
                foreach (Delegate x in d.GetInvocationList())
                {
                    object t = x.Target, n = t is Object ? remap(t) : t;
                    e.persistent.Add(ReferenceEquals(t, n) ? x : Delegate.CreateDelegate(x.GetType(), n, x.Method));
                }
            return e;
        }
    }

    /// <summary>
    /// Unlike Unity's UnityEvent, this stub has no RemoveListener, so a runtime listener stays
    /// until RemoveAllListeners clears every one.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
    }
}

// Stands in for Unity's Android Java interop: every call is logged and recorded (no device behind it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Every call as "<type> <class>.<member>(args)" (tests read it).
        public static readonly List<string> Calls = new List<string>();
        protected readonly string className;

        /// <summary>
        /// Constructor arguments are ignored here, where Unity passes them to the Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        T Record<T>(string member, object[] args)
        {
            string call = GetType().Name + " " + className + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ")";
            Calls.Add(call);
            Debug.Log(call);
            // Yields default(T), or a placeholder object when T is AndroidJavaObject, where Unity
            // returns the real Java result.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default(T);
        }

        public void Call(string methodName, params object[] args) { Record<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Record<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Record<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Record<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Record<T>(fieldName, null); }
        public void Dispose() { }
        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Stands in for Firebase Analytics: events are logged and kept for tests.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        // Every logged event as "name parameter=value" (tests read it).
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            string e = name + " " + parameterName + "=" + parameterValue;
            Events.Add(e);
            Debug.Log("FirebaseAnalytics.LogEvent " + e);
        }
    }
}

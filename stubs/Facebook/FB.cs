// Stands in for the Facebook SDK: Init completes on a later frame, activations are logged and counted.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static int ActivateCount;   // tests read it

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Debug.Log("FB.Init");
            StandInRunner.Later(() => { IsInitialized = true; if (onInitComplete != null) onInitComplete(); });
        }

        public static void ActivateApp()
        {
            ActivateCount++;
            Debug.Log("FB.ActivateApp");
        }
    }
}

namespace Facebook.Unity.Settings
{
    public static class FacebookSettings
    {
        public static List<string> AppIds = new List<string>();
        public static List<string> AppLabels = new List<string>();
    }
}

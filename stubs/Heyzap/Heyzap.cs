// Stands in for the Heyzap ads SDK: fetched ads become available on a later frame; showing reports "show", then "hide".
using UnityEngine;

namespace Heyzap
{
    // For tests only: false makes rewarded videos report a partial view.
    public static class HeyzapStandIn { public static bool WatchToEnd = true; }

    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        /// <summary>
        /// Start only logs here; the real SDK uses the publisher id to start its ad network
        /// session.
        /// </summary>
        public static void Start(string publisherId, int options) { Debug.Log("HeyzapAds.Start " + publisherId); }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static readonly StandInAd ad = new StandInAd(false);
        public static void SetDisplayListener(AdDisplayListener listener) { ad.tell = (s, t) => listener(s, t); }
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.available; }
        public static void Show() { ad.Show(); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static readonly StandInAd ad = new StandInAd(true);
        public static void SetDisplayListener(AdDisplayListener listener) { ad.tell = (s, t) => listener(s, t); }
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.available; }
        public static void Show() { ad.Show(); }
    }

    internal class StandInAd
    {
        internal System.Action<string, string> tell = (s, t) => { };
        internal bool available;
        readonly bool rewarded;
        internal StandInAd(bool rewarded) { this.rewarded = rewarded; }

        void Tell(string state) { Debug.Log("Heyzap " + (rewarded ? "incentivized " : "interstitial ") + state); tell(state, "default"); }

        internal void Fetch() { StandInRunner.Later(() => { available = true; Tell("available"); }); }

        internal void Show()
        {
            if (!available) { Tell("failed"); return; }
            available = false;
            Tell("show");
            StandInRunner.Later(() => { if (rewarded) Tell(HeyzapStandIn.WatchToEnd ? "incentivized_result_complete" : "incentivized_result_incomplete"); Tell("hide"); });
        }
    }
}

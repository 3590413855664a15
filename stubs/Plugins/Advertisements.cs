// Plain stand-in, written for this project, for the Unity Ads SDK (UnityEngine.Advertisements), members as the game
// calls them. No advert is ever loaded: IsReady answers false, and Show shows nothing and reports Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Debug.Log("[Ads stand-in] initialized (no adverts are loaded)");
        }

        public static bool IsReady(string placementId)
        {
            return false;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[Ads stand-in] " + placementId + " not shown");
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Failed);
        }
    }
}

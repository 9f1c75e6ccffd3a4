// Stand-in for Unity Ads before 4.0 (UnityEngine.Advertisements): supported and ready once initialized; an ad shows nothing and reports Finished.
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
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): a plain ad that is ready once
// initialised and is always watched to the end.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Advertisement: initialized " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: ad shown" + (placementId != null ? " for " + placementId : ""));
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): initialises, shows nothing, and reports every ad as watched.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get { return false; } }

        public static void Initialize(string gameId) { isInitialized = true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            // This reports Finished at once and shows nothing. Unity Ads calls back only when the
            // ad closes.
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }
    }
}

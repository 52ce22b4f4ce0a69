// Stand-in for the Unity Ads service (UnityEngine.Advertisements), an ad service that is not rebuilt:
// no ad is ready unless a test's own call makes one ready, choosing the result the viewer gives.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static ShowResult? readyAd;

        /// <summary>How many ads were shown.</summary>
        public static int shown { get; private set; }

        /// <summary>For tests only: an ad is ready and ends with the given result.</summary>
        public static void MakeReady(ShowResult result) => readyAd = result;

        public static bool IsReady(string placementId) => readyAd.HasValue;

        public static void Show(string placementId, ShowOptions options)
        {
            if (!readyAd.HasValue)
            {
                options?.resultCallback?.Invoke(ShowResult.Failed);
                return;
            }
            shown++;
            options?.resultCallback?.Invoke(readyAd.Value);
        }

        internal static void Reset()
        {
            readyAd = null;
            shown = 0;
        }
    }
}

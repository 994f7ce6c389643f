// Unity Ads stand-in (plain stand-in, an ad service is not rebuilt): ready once Initialize was
// called (unless a test clears Ready); Show reports Finished, unless a test sets NextResult.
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
        static Advertisement()
        {
            EngineLoop.OnReset += Reset;
        }

        public static bool isInitialized { get; private set; }

        /// <summary>What the next Show reports; a test may set it.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        /// <summary>Whether an ad is there to show once initialised; a test may clear it.</summary>
        public static bool Ready = true;

        /// <summary>The placements shown, for a reader.</summary>
        public static int ShowCount;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady() => isInitialized;

        public static bool IsReady(string placementId) => isInitialized && Ready;

        public static void Show(string placementId, ShowOptions options)
        {
            ShowCount++;
            options?.resultCallback?.Invoke(NextResult);
        }

        internal static void Reset()
        {
            isInitialized = false;
            NextResult = ShowResult.Finished;
            Ready = true;
            ShowCount = 0;
        }
    }
}

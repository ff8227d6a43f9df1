// Stand-in for the analytics service: prints each event.
namespace Toast.Analytics
{
    public static class GameAnalytics
    {
        static void Trace(string e) { UnityEngine.Debug.Log("Analytics: " + e); }
        public static int initializeSdk(string appKey, string companyId, string version, bool useLoggingUserId) { Trace("initialize " + version); return 0; }
        public static void traceActivation() { Trace("activation"); }
        public static void traceLevelUp(int level) { Trace("level up " + level); }
        public static void traceStartSpeed(string intervalName) { Trace("start " + intervalName); }
        public static void traceEndSpeed(string intervalName) { Trace("end " + intervalName); }
    }
}

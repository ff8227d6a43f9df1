// Stand-in for the ads service: always ready; Show prints that an ad ran.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static void Initialize(string appId) { isInitialized = true; }
        public static bool IsReady() { return isInitialized; }
        public static void Show() { Debug.Log("Ad: an advertisement ran"); }
    }
}

// Stand-in for the Behave debugger the generated trees report to: inert, it registers nothing,
// never breaks and overrides no action.
using Behave.Runtime;

namespace Behave.Debugger
{
    public static class Debugging
    {
        public static void Register(Tree tree, IAgent agent) { }
        public static void Unregister(Tree tree) { }
        public static void RegisterReferenceTree(Tree tree) { }
        public static void Update(Tree tree) { }
        public static bool ShouldBreak(Tree tree, int component) { return false; }
        public static bool HasOverride(Tree tree, string action) { return false; }
        public static BehaveResult GetOverride(Tree tree, string action) { return BehaveResult.Failure; }
    }

    public static class DebugUpdater
    {
        public static void Start(int frequency) { }
    }
}

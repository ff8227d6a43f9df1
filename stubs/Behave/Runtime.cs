// Stand-in for the Behave behaviour-tree runtime: the tree base the generated BL*/BT* code derives
// from (the state it reads and writes, Init, the parameterless Tick/Reset the controllers call,
// forwards found by reflection), the agent interface the controllers implement, and Resources.
using System;
using System.IO;
using System.Reflection;
using Behave.Runtime.Tasks;

namespace Behave.Runtime
{
    public enum BehaveResult { Running, Success, Failure }

    public interface IAgent
    {
        BehaveResult Tick(Tree sender);
        void Reset(Tree sender);
        int SelectTopPriority(Tree sender, params int[] IDs);
    }

    public interface ICollection { }
    public interface IDebugCollection { }

    public delegate BehaveResult TickForward(Tree sender);
    public delegate void ResetForward(Tree sender);
    public delegate object GetForward();
    public delegate void SetForward(object value);

    public static class Core
    {
        public static void Init() { }
    }

    public static class Resources
    {
        public static float Time { get { return Behave.Runtime.UnityEngine.EngineTime.Now; } }

        public static void LogError(string message) { Console.Error.WriteLine(message); }

        // The embedded resource of that name, or null when the assembly has none.
        public static byte[] GetByteResource(string name, Assembly assembly)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null) return null;
                MemoryStream bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        // Clears the forward if it is bound to target (any forward when target is null).
        public static void ClearDelegate<T>(ref T forward, object target) where T : Delegate
        {
            if (forward != null && (target == null || forward.Target == target)) forward = null;
        }
    }

    // The shared values of a task tree; the task trees here share none through it.
    public class Blackboard
    {
        public Blackboard(int size, Tree tree) { }
    }

    // A generated tree overrides Tick/Reset/TickAgent/ResetAgent and the forwards; a task tree
    // (SetRoot) uses these bodies, which tick its root task and hand each action to the agent.
    public class Tree
    {
        IAgent agent;
        Task root;

        protected Tree() { }

        protected Tree(IAgent agent, ICollection collection)
        {
            ActiveCollection = collection;
            Init(agent);
        }

        public int ID { get; }
        public int ActiveID { get; set; }
        public int LastTicked { get; set; }
        public int LastTickedAction { get; set; }
        public int LastTickedDecorator { get; set; }
        public int ActiveContext { get; set; }
        public int ActiveComponent { get; set; }
        public bool TickInit { get; set; }
        public bool TickActive { get; set; }
        public bool ResetRequest { get; set; }
        public float LastTickTime { get; set; }
        public ICollection ActiveCollection { get; set; }
        public Tree ActiveReferenceTree { get; set; }
        public IAgent ActiveAgent { get; set; }
        public object ActiveData { get; set; }
        public string ActiveStringParameter { get; set; } = string.Empty;
        public float ActiveFloatParameter { get; set; }

        public virtual Type LibraryActions { get { return null; } }
        public virtual int[] SupportedActions { get { return null; } }
        public virtual float Frequency { get { return 1f; } }
        public virtual string Name { get { return GetType().Name; } }
        public virtual int DataSize { get { return 0; } }
        public virtual bool DebugAvailable { get { return false; } }
        public virtual byte[] AssetData { get { return null; } }
        public virtual bool Plugged { get; set; } = true;

        public void Init(IAgent agent) { this.agent = agent; }

        public void SetBoard(Blackboard board) { }

        public void SetRoot(Task root) { this.root = root; }

        // The tree is its own sender; a Reset asked for during the tick runs after it.
        public BehaveResult Tick() { return Tick(agent, this, null); }

        public void Reset() { Reset(agent, this, null); }

        public virtual BehaveResult Tick(IAgent agent, Tree sender, object data)
        {
            TickActive = true;
            ActiveAgent = agent;
            ActiveData = data;
            LastTickTime = Resources.Time;
            BehaveResult result = root.Tick();
            ActiveData = null;
            ActiveAgent = null;
            TickActive = false;
            if (ResetRequest) Reset(agent, sender, data);
            return result;
        }

        public virtual void Reset(IAgent agent, Tree sender, object data)
        {
            if (TickActive)
            {
                ResetRequest = true;
                return;
            }
            ResetRequest = false;
            ActiveAgent = agent;
            ActiveData = data;
            root.Reset();
            ActiveData = null;
            ActiveAgent = null;
        }

        public virtual BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
        {
            ActiveID = id;
            TickInit = init;
            ActiveStringParameter = stringParameter;
            ActiveFloatParameter = floatParameter;
            return sender.ActiveAgent.Tick(sender);
        }

        public virtual void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
        {
            ActiveID = id;
            ActiveStringParameter = stringParameter;
            ActiveFloatParameter = floatParameter;
            sender.ActiveAgent.Reset(sender);
        }

        public virtual bool SetInitForward(int id, TickForward forward) { return false; }
        public virtual bool SetTickForward(int id, TickForward forward) { return false; }
        public virtual bool SetResetForward(int id, ResetForward forward) { return false; }
        public virtual void ResetForwards(object target) { }
        public virtual void ReflectForwards(object target) { }

        // Binds target's method of that name, if it fits TickForward, as the action's tick forward.
        protected void ReflectForwards(object target, int id, string name)
        {
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Tree) }, null);
            if (method != null && method.ReturnType == typeof(BehaveResult))
                SetTickForward(id, (TickForward)method.CreateDelegate(typeof(TickForward), target));
        }
    }
}

// The runtime's side towards the engine (BTChampionBehaviorT4 imports this namespace).
namespace Behave.Runtime.UnityEngine
{
    static class EngineTime
    {
        public static float Now { get { return global::UnityEngine.Time.time; } }
    }
}

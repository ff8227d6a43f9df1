/*
 * Evaluates one behaviour tree for an agent as a set of nested methods: Tick and Reset are the
 * public entry points, Tick0 walks the TickN methods that mirror the tree's nodes, and each leaf
 * calls back into sender.TickAgent or sender.ResetAgent with an action id. TickAgent and
 * ResetAgent route each of the eight supported action ids to a delegate registered through the
 * Set*Forward methods or ReflectForwards, and otherwise fall back to sender.ActiveAgent. Each node
 * keeps its own progress in fields: idxN counters say which child is current, rstN flags say the
 * node was ticked since its last reset, and initN flags say the next leaf call starts fresh.
 * Because that state survives between calls, a node that returned Running resumes at the same
 * child on the next Tick. Resets cascade down from Reset0, and a reset requested while a tick is
 * in progress is held until the tick ends.
 */
using System;
using Behave.Runtime;
using Behave.Debugger;

public class BTChampionBehaviorT5 : Tree
{
    /// <summary>
    /// Set to true only by the full constructor, right after Debugging.Register; SetActiveComponent
    /// checks it before calling Debugging.Update, so instances built with the parameterless
    /// constructor never push updates to the debugger.
    /// </summary>
    private bool m_DidRegisterDebug;

    /// <summary>
    /// Each supported action has three optional delegates. The AIF one runs on an initial tick, the
    /// ATF one replaces the per-tick call, and the ARF one replaces the reset call. When an entry
    /// is null, TickAgent and ResetAgent fall back to sender.ActiveAgent.
    /// </summary>
    private TickForward AIFCheckEnegyPackCount;
    private TickForward ATFCheckEnegyPackCount;
    private ResetForward ARFCheckEnegyPackCount;
    private TickForward AIFFindAllyFlower;
    private TickForward ATFFindAllyFlower;
    private ResetForward ARFFindAllyFlower;
    private TickForward AIFFindEnegyPackRed;
    private TickForward ATFFindEnegyPackRed;
    private ResetForward ARFFindEnegyPackRed;
    private TickForward AIFIsEnegyPackHave;
    private TickForward ATFIsEnegyPackHave;
    private ResetForward ARFIsEnegyPackHave;
    private TickForward AIFIsOnAllyFlower;
    private TickForward ATFIsOnAllyFlower;
    private ResetForward ARFIsOnAllyFlower;
    private TickForward AIFRaiseAllyFlower;
    private TickForward ATFRaiseAllyFlower;
    private ResetForward ARFRaiseAllyFlower;
    private TickForward AIFTrackAllyFlower;
    private TickForward ATFTrackAllyFlower;
    private ResetForward ARFTrackAllyFlower;
    private TickForward AIFTrackEnegyPackRed;
    private TickForward ATFTrackEnegyPackRed;
    private ResetForward ARFTrackEnegyPackRed;

    /// <summary>
    /// The initN flags start true, so the first call of each leaf passes init = true to TickAgent.
    /// Core.Init runs first and debugger registration comes before Init(agent). ReflectForwards
    /// runs last, after the tree is fully set up, and only when reflectAgent is true.
    /// </summary>
    internal BTChampionBehaviorT5(IAgent agent, ICollection collection, bool reflectAgent)
    {
        m_Plugged = true;
        init3 = true;
        init5 = true;
        init6 = true;
        init7 = true;
        init9 = true;
        init12 = true;
        init14 = true;
        init15 = true;
        init16 = true;
        Core.Init();
        ActiveCollection = collection;
        // The context and last-ticked markers start as Unknown; Reset puts them back to the same
        // values.
        ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
        LastTickedAction = (int)BLChampionBehavior.ActionType.Unknown;
        LastTicked = (int)BLChampionBehavior.ActionType.Unknown;
        ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
        // -1 means no node has been entered yet; SetActiveComponent later stores node numbers 0 to
        // 16.
        ActiveComponent = -1;
        TickInit = false;
        TickActive = false;
        Debugging.Register(this, agent);
        m_DidRegisterDebug = true;
        Init(agent);
        // With reflectAgent false, every forward field stays null, so every action goes to
        // sender.ActiveAgent until forwards are set explicitly.
        if (reflectAgent)
        {
            ReflectForwards(agent);
        }
    }

    /// <summary>
    /// Same as the full constructor with reflectAgent set to true.
    /// </summary>
    internal BTChampionBehaviorT5(IAgent agent, ICollection collection) : this(agent, collection, true) { }

    /// <summary>
    /// Each initN flag belongs to the leaf method of the same number (3, 5, 6, 7, 9, 12, 14, 15,
    /// 16). True means the next TickAgent call for that leaf is an initial tick.
    /// </summary>
    private bool m_Plugged = true;
    private bool init3 = true;
    private bool init5 = true;
    private bool init6 = true;
    private bool init7 = true;
    private bool init9 = true;
    private bool init12 = true;
    private bool init14 = true;
    private bool init15 = true;
    private bool init16 = true;

    /// <summary>
    /// Runs only Core.Init. No debugger registration and no Init(agent) happen here, so
    /// m_DidRegisterDebug stays false and all forwards stay null.
    /// </summary>
    internal BTChampionBehaviorT5()
    {
        Core.Init();
    }

    /// <summary>
    /// The eight action ids this tree accepts. They are the same ids that TickAgent, ResetAgent and
    /// the three Set*Forward switches handle.
    /// </summary>
    private static readonly int[] sa = new int[] {
        (int)BLChampionBehavior.ActionType.CheckEnegyPackCount,
        (int)BLChampionBehavior.ActionType.FindAllyFlower,
        (int)BLChampionBehavior.ActionType.FindEnegyPackRed,
        (int)BLChampionBehavior.ActionType.IsEnegyPackHave,
        (int)BLChampionBehavior.ActionType.IsOnAllyFlower,
        (int)BLChampionBehavior.ActionType.RaiseAllyFlower,
        (int)BLChampionBehavior.ActionType.TrackAllyFlower,
        (int)BLChampionBehavior.ActionType.TrackEnegyPackRed,
    };

    public override Type LibraryActions { get {return typeof(BLChampionBehavior.ActionType); } }

    public override int[] SupportedActions { get {return sa; } }

    public override float Frequency { get { return 1; } }

    public override string Name { get { return "ExpansionTree"; } }

    public override string ToString()
    {
        return Name;
    }

    public override int DataSize { get { return 103; } }

    /// <summary>
    /// The finalizer unregisters the tree from the debugger when the garbage collector finalizes
    /// it, pairing with Debugging.Register in the full constructor.
    /// </summary>
    ~BTChampionBehaviorT5()
    {
        Debugging.Unregister(this);
    }

    public override bool DebugAvailable { get { return true; } }
    /// <summary>
    /// Fetched from BLChampionBehavior with index 5 and this instance each time the property is
    /// read.
    /// </summary>
    public override byte[] AssetData { get { return BLChampionBehavior.TreeAssetData(5, this); } }

    /// <summary>
    /// Each TickN's debug-break check reads and clears sender.Plugged, so this property decides
    /// whether a break pauses evaluation.
    /// </summary>
    public override bool Plugged { get { return m_Plugged; } set { m_Plugged = value; } }


    /// <summary>
    /// Called on entry to every TickN, so after a tick ActiveComponent holds the last node entered.
    /// For example, it holds 3 if CheckEnegyPackCount returned Running. The debugger is refreshed
    /// only when this instance registered with it.
    /// </summary>
    private void SetActiveComponent(int id)
    {
        ActiveComponent = id;
        ActiveReferenceTree = null;
        if (ActiveReferenceTree != null && ActiveReferenceTree.ID == 0) Debugging.RegisterReferenceTree(ActiveReferenceTree);
        if (m_DidRegisterDebug) Debugging.Update(this);
    }

    /// <summary>
    /// TickActive is raised so that any Reset call made during evaluation is queued in ResetRequest
    /// instead of tearing down nodes mid-walk. ActiveAgent and ActiveData are visible only while
    /// Tick0 runs and are cleared afterwards.
    /// </summary>
    public override BehaveResult Tick(IAgent agent, Tree sender, object data)
    {
        TickActive = true;
        ActiveAgent = agent;
        ActiveData = data;
        // Recorded before evaluation starts, so actions ticked in this pass see this pass's time.
        LastTickTime = Resources.Time;
        BehaveResult r = Tick0 (sender);
        ActiveData = null;
        ActiveAgent = null;
        TickActive = false;
        // A reset queued during Tick0 runs here, after TickActive is cleared, with the same agent,
        // sender and data. The tick's result is still returned to the caller.
        if (ResetRequest) Reset(agent, sender, data);
        return r;
    }

    /// <summary>
    /// While a tick is running, Reset only sets ResetRequest, and Tick performs the reset when it
    /// finishes. Otherwise Reset0 cascades through every node ticked since its last reset, and the
    /// last-ticked markers and context go back to Unknown.
    /// </summary>
    public override void Reset(IAgent agent, Tree sender, object data)
    {
        if (TickActive)
        {
            ResetRequest = true;
            return;
        }
        ResetRequest = false;
        ActiveAgent = agent;
        ActiveData = data;
        Reset0 (sender);
        ActiveData = null;
        ActiveAgent = null;
        LastTickedAction = (int)BLChampionBehavior.ActionType.Unknown;
        LastTicked = (int)BLChampionBehavior.ActionType.Unknown;
        LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
        ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
    }

    /// <summary>
    /// Leaves call this with sender set to the tree. The id, init flag and parameters are stored
    /// first so that forwards and the agent can read ActiveID, TickInit, ActiveStringParameter and
    /// ActiveFloatParameter during the call. The result starts as Success, so an initial tick with
    /// no AIF delegate goes straight on to the tick step.
    /// </summary>
    public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
    {
        BehaveResult result = BehaveResult.Success;
        ActiveID = id;
        TickInit = init;
        ActiveStringParameter = stringParameter;
        ActiveFloatParameter = floatParameter;
        string name;
         // name stays empty unless the id is recognised as an action below.
         name=string.Empty;
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckEnegyPackCount:
            if (init && AIFCheckEnegyPackCount != null) result = AIFCheckEnegyPackCount (sender);
            // An init forward that returns Failure skips the tick step entirely. An init forward
            // returning Success or Running still lets the tick forward or agent run in the same
            // call, and that later result replaces the init result.
            if (result == BehaveResult.Failure) break;
            if (ATFCheckEnegyPackCount != null)
            {
                result = ATFCheckEnegyPackCount (sender);
                break;
            }
            // With no tick forward, the agent ticks the action while ActiveID and the parameters
            // are still set.
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.FindAllyFlower:
            if (init && AIFFindAllyFlower != null) result = AIFFindAllyFlower (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFFindAllyFlower != null)
            {
                result = ATFFindAllyFlower (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.FindEnegyPackRed:
            if (init && AIFFindEnegyPackRed != null) result = AIFFindEnegyPackRed (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFFindEnegyPackRed != null)
            {
                result = ATFFindEnegyPackRed (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.IsEnegyPackHave:
            if (init && AIFIsEnegyPackHave != null) result = AIFIsEnegyPackHave (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFIsEnegyPackHave != null)
            {
                result = ATFIsEnegyPackHave (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFlower:
            if (init && AIFIsOnAllyFlower != null) result = AIFIsOnAllyFlower (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFIsOnAllyFlower != null)
            {
                result = ATFIsOnAllyFlower (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.RaiseAllyFlower:
            if (init && AIFRaiseAllyFlower != null) result = AIFRaiseAllyFlower (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFRaiseAllyFlower != null)
            {
                result = ATFRaiseAllyFlower (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFlower:
            if (init && AIFTrackAllyFlower != null) result = AIFTrackAllyFlower (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFTrackAllyFlower != null)
            {
                result = ATFTrackAllyFlower (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            case (int)BLChampionBehavior.ActionType.TrackEnegyPackRed:
            if (init && AIFTrackEnegyPackRed != null) result = AIFTrackEnegyPackRed (sender);
            if (result == BehaveResult.Failure) break;
            if (ATFTrackEnegyPackRed != null)
            {
                result = ATFTrackEnegyPackRed (sender);
                break;
            }
            result = sender.ActiveAgent.Tick(sender);
            break;
            // An id outside the eight supported actions is logged and fails, unless the debugger
            // override below applies.
            default:
            Resources.LogError("Tree evaluation error: Invalid ID: " + id);
            result = BehaveResult.Failure;
            break;
        }
        // These are cleared after each call so that code running outside an action sees Unknown,
        // an empty string and 0.
        ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        ActiveStringParameter = string.Empty;
        ActiveFloatParameter = 0;
        // The debugger override replaces the result only after the forward or agent has already
        // run, so the action's side effects still happen.
        if (BLChampionBehavior.IsAction(id))
        {
            name = ((BLChampionBehavior.ActionType)id).ToString();
            if (Debugging.HasOverride (sender, name)) result = Debugging.GetOverride(sender, name);
        }
        return result;
    }

    /// <summary>
    /// Routes resets the same way as TickAgent: the ARF delegate if one is set, otherwise
    /// sender.ActiveAgent.Reset. An unknown id falls through the switch and does nothing, and the
    /// active values are still cleared afterwards.
    /// </summary>
    public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
    {
        ActiveID = id;
        ActiveStringParameter = stringParameter;
        ActiveFloatParameter = floatParameter;
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckEnegyPackCount:
            if (ARFCheckEnegyPackCount != null) ARFCheckEnegyPackCount (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.FindAllyFlower:
            if (ARFFindAllyFlower != null) ARFFindAllyFlower (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.FindEnegyPackRed:
            if (ARFFindEnegyPackRed != null) ARFFindEnegyPackRed (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.IsEnegyPackHave:
            if (ARFIsEnegyPackHave != null) ARFIsEnegyPackHave (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFlower:
            if (ARFIsOnAllyFlower != null) ARFIsOnAllyFlower (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.RaiseAllyFlower:
            if (ARFRaiseAllyFlower != null) ARFRaiseAllyFlower (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFlower:
            if (ARFTrackAllyFlower != null) ARFTrackAllyFlower (sender); else sender.ActiveAgent.Reset(sender);
            break;
            case (int)BLChampionBehavior.ActionType.TrackEnegyPackRed:
            if (ARFTrackEnegyPackRed != null) ARFTrackEnegyPackRed (sender); else sender.ActiveAgent.Reset(sender);
            break;
        }
        ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        ActiveStringParameter = string.Empty;
        ActiveFloatParameter = 0;
    }

    /// <summary>
    /// Returns false and changes nothing for ids outside the eight supported actions. Passing null
    /// clears the slot, which makes TickAgent skip the init step for that action.
    /// </summary>
    public override bool SetInitForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckEnegyPackCount:
            AIFCheckEnegyPackCount = forward;
            break;
            case (int)BLChampionBehavior.ActionType.FindAllyFlower:
            AIFFindAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.FindEnegyPackRed:
            AIFFindEnegyPackRed = forward;
            break;
            case (int)BLChampionBehavior.ActionType.IsEnegyPackHave:
            AIFIsEnegyPackHave = forward;
            break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFlower:
            AIFIsOnAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.RaiseAllyFlower:
            AIFRaiseAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFlower:
            AIFTrackAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.TrackEnegyPackRed:
            AIFTrackEnegyPackRed = forward;
            break;
            default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for unsupported ids. A null forward makes TickAgent fall back to
    /// sender.ActiveAgent.Tick for that action.
    /// </summary>
    public override bool SetTickForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckEnegyPackCount:
            ATFCheckEnegyPackCount = forward;
            break;
            case (int)BLChampionBehavior.ActionType.FindAllyFlower:
            ATFFindAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.FindEnegyPackRed:
            ATFFindEnegyPackRed = forward;
            break;
            case (int)BLChampionBehavior.ActionType.IsEnegyPackHave:
            ATFIsEnegyPackHave = forward;
            break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFlower:
            ATFIsOnAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.RaiseAllyFlower:
            ATFRaiseAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFlower:
            ATFTrackAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.TrackEnegyPackRed:
            ATFTrackEnegyPackRed = forward;
            break;
            default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for unsupported ids. A null forward makes ResetAgent fall back to
    /// sender.ActiveAgent.Reset for that action.
    /// </summary>
    public override bool SetResetForward(int id, ResetForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckEnegyPackCount:
            ARFCheckEnegyPackCount = forward;
            break;
            case (int)BLChampionBehavior.ActionType.FindAllyFlower:
            ARFFindAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.FindEnegyPackRed:
            ARFFindEnegyPackRed = forward;
            break;
            case (int)BLChampionBehavior.ActionType.IsEnegyPackHave:
            ARFIsEnegyPackHave = forward;
            break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFlower:
            ARFIsOnAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.RaiseAllyFlower:
            ARFRaiseAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFlower:
            ARFTrackAllyFlower = forward;
            break;
            case (int)BLChampionBehavior.ActionType.TrackEnegyPackRed:
            ARFTrackEnegyPackRed = forward;
            break;
            default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each of the 24 forward fields is passed by reference to Resources.ClearDelegate together
    /// with target, so that call can replace the field's value.
    /// </summary>
    public override void ResetForwards(object target)
    {
        Resources.ClearDelegate(ref AIFCheckEnegyPackCount, target);
        Resources.ClearDelegate(ref ATFCheckEnegyPackCount, target);
        Resources.ClearDelegate(ref ARFCheckEnegyPackCount, target);
        Resources.ClearDelegate(ref AIFFindAllyFlower, target);
        Resources.ClearDelegate(ref ATFFindAllyFlower, target);
        Resources.ClearDelegate(ref ARFFindAllyFlower, target);
        Resources.ClearDelegate(ref AIFFindEnegyPackRed, target);
        Resources.ClearDelegate(ref ATFFindEnegyPackRed, target);
        Resources.ClearDelegate(ref ARFFindEnegyPackRed, target);
        Resources.ClearDelegate(ref AIFIsEnegyPackHave, target);
        Resources.ClearDelegate(ref ATFIsEnegyPackHave, target);
        Resources.ClearDelegate(ref ARFIsEnegyPackHave, target);
        Resources.ClearDelegate(ref AIFIsOnAllyFlower, target);
        Resources.ClearDelegate(ref ATFIsOnAllyFlower, target);
        Resources.ClearDelegate(ref ARFIsOnAllyFlower, target);
        Resources.ClearDelegate(ref AIFRaiseAllyFlower, target);
        Resources.ClearDelegate(ref ATFRaiseAllyFlower, target);
        Resources.ClearDelegate(ref ARFRaiseAllyFlower, target);
        Resources.ClearDelegate(ref AIFTrackAllyFlower, target);
        Resources.ClearDelegate(ref ATFTrackAllyFlower, target);
        Resources.ClearDelegate(ref ARFTrackAllyFlower, target);
        Resources.ClearDelegate(ref AIFTrackEnegyPackRed, target);
        Resources.ClearDelegate(ref ATFTrackEnegyPackRed, target);
        Resources.ClearDelegate(ref ARFTrackEnegyPackRed, target);
    }

    /// <summary>
    /// For each action, the overload receives the action id and a method name formed from the
    /// action name plus "Action". With a null target nothing is reflected and the forwards keep
    /// their current values.
    /// </summary>
    public override void ReflectForwards(object target)
    {
        if (target != null)
        {
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.CheckEnegyPackCount, "CheckEnegyPackCountAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.FindAllyFlower, "FindAllyFlowerAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.FindEnegyPackRed, "FindEnegyPackRedAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.IsEnegyPackHave, "IsEnegyPackHaveAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.IsOnAllyFlower, "IsOnAllyFlowerAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.RaiseAllyFlower, "RaiseAllyFlowerAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.TrackAllyFlower, "TrackAllyFlowerAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.TrackEnegyPackRed, "TrackEnegyPackRedAction");
        }
    }

    /// <summary>
    /// True once the root has been ticked since its last reset; Reset0 does nothing while it is
    /// false.
    /// </summary>
    private bool rst0;

    /// <summary>
    /// Index of the root selector's current child: 0 runs Tick1 and 1 runs Tick2.
    /// </summary>
    private int idx0;

    /// <summary>
    /// Root selector. Branch Tick1 runs CheckEnegyPackCount, then FindEnegyPackRed followed by
    /// TrackEnegyPackRed. Branch Tick2 runs IsEnegyPackHave, then FindAllyFlower, then a selector.
    /// That selector either runs TrackAllyFlower when IsOnAllyFlower fails, or runs RaiseAllyFlower
    /// when it succeeds.
    /// </summary>
    private BehaveResult Tick0(Tree sender)
    {
        rst0 = true;
        SetActiveComponent(0);
        // Debug break, used the same way in every TickN: if the debugger asks to break while
        // sender is plugged, sender is unplugged and the node returns Running without ticking its
        // children. If sender was already unplugged, evaluation simply continues.
        if (Debugging.ShouldBreak(this, 0))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result;
        switch (idx0)
        {
            case 0:
            result = Tick1(sender);
            break;
            case 1:
            result = Tick2(sender);
            break;
            // Reached only if idx0 is already 2 or more on entry. In that case the whole root is
            // reset and it fails.
            default:
            Reset0(sender);
            return BehaveResult.Failure;
        }
        // A failed child moves idx0 on but returns Running, so the next child is ticked only on
        // the next Tick call. Example: on frame 1, Tick1 fails, idx0 becomes 1 and the root
        // returns Running. On frame 2, Tick2 runs; if it fails, idx0 becomes 2 and Reset0 runs
        // before the root returns Failure.
        switch (result)
        {
            case BehaveResult.Failure:
            if (++idx0 >= 2)
            {
                Reset0(sender);
                return BehaveResult.Failure;
            }
            break;
            // On success the root is reset, so the next Tick starts again at Tick1.
            case BehaveResult.Success:
            Reset0(sender);
            return BehaveResult.Success;
        }
        // On Running, idx0 keeps its value, so the same child resumes on the next Tick.
        return BehaveResult.Running;
    }

    /// <summary>
    /// Resets both children, each guarded by its own rstN flag, so subtrees that were never ticked
    /// do not call ResetAgent. Clearing rst0 last makes a second Reset0 a no-op.
    /// </summary>
    private void Reset0(Tree sender)
    {
        if (!rst0) return;
        idx0 = 0;
        Reset1(sender);
        Reset2(sender);
        rst0 = false;
    }


    private bool rst1;

    /// <summary>
    /// A sequence with no child index: every call ticks Tick3 again, so CheckEnegyPackCount is
    /// re-checked even while Tick4 is mid-run. When it fails, Reset1 also resets a running Tick4.
    /// </summary>
    private BehaveResult Tick1(Tree sender)
    {
        rst1 = true;
        SetActiveComponent(1);
        if (Debugging.ShouldBreak(this, 1))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        // On Success, Tick3 falls through and Tick4 runs in the same call, and Tick4's result
        // becomes this node's result.
        switch(Tick3(sender))
        {
            case BehaveResult.Failure:
            Reset1(sender);
            return BehaveResult.Failure;
            case BehaveResult.Running:
            return BehaveResult.Running;
        }
        return Tick4(sender);
    }

    /// <summary>
    /// Resets the later child first, then the condition leaf.
    /// </summary>
    private void Reset1(Tree sender)
    {
        if (!rst1) return;
        Reset4(sender);
        Reset3(sender);
        rst1 = false;
    }

    private bool rst2;

    /// <summary>
    /// Follows the same pattern as Tick1: IsEnegyPackHave is re-checked on every call before Tick8
    /// runs, and its failure resets the whole branch.
    /// </summary>
    private BehaveResult Tick2(Tree sender)
    {
        rst2 = true;
        SetActiveComponent(2);
        if (Debugging.ShouldBreak(this, 2))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        switch(Tick7(sender))
        {
            case BehaveResult.Failure:
            Reset2(sender);
            return BehaveResult.Failure;
            case BehaveResult.Running:
            return BehaveResult.Running;
        }
        return Tick8(sender);
    }

    /// <summary>
    /// Resets Tick8 first, then the IsEnegyPackHave leaf.
    /// </summary>
    private void Reset2(Tree sender)
    {
        if (!rst2) return;
        Reset8(sender);
        Reset7(sender);
        rst2 = false;
    }

    private bool rst3;

    private BehaveResult Tick3(Tree sender)
    {
        rst3 = true;
        SetActiveComponent(3);
        if (Debugging.ShouldBreak(this, 3))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        // Passes "LT" and 2 as the action's string and float parameters. The reset at Reset3 uses
        // the same values.
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckEnegyPackCount, init3, sender, "LT", 2f);
        // Stores this action as the last one ticked, on both markers of the sender.
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckEnegyPackCount;
        // After Running, the next call passes init = false. After Success or Failure, it passes
        // true again. Example: three calls returning Running, Running, Success get init values
        // true, false, false, and the next run starts with true.
        init3 = result != BehaveResult.Running;
        switch (result)
        {
            // A leaf resets itself as soon as it finishes, so ResetAgent runs for the action after
            // every completed run, not only on an outside reset.
            case BehaveResult.Success:
            Reset3(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset3(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Resets the leaf only if it was ticked since its last reset. It also re-arms init3, so a
    /// later tick starts the action fresh.
    /// </summary>
    private void Reset3(Tree sender)
    {
        if (!rst3) return;
        init3 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckEnegyPackCount, sender, "LT", 2f);
        rst3 = false;
    }


    private bool rst4;

    /// <summary>
    /// Index of the current child of this sequence: 0 is FindEnegyPackRed and 1 is
    /// TrackEnegyPackRed.
    /// </summary>
    private int idx4;

    /// <summary>
    /// Sequence of FindEnegyPackRed then TrackEnegyPackRed, which keeps its place between calls
    /// through idx4.
    /// </summary>
    private BehaveResult Tick4(Tree sender)
    {
        rst4 = true;
        SetActiveComponent(4);
        if (Debugging.ShouldBreak(this, 4))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result;
        switch (idx4)
        {
            case 0:
            result = Tick5(sender);
            break;
            case 1:
            result = Tick6(sender);
            break;
            // Reached only when idx4 is already 2 or more on entry. The sequence counts as
            // finished, so it resets and succeeds.
            default:
            Reset4(sender);
            return BehaveResult.Success;
        }
        switch (result)
        {
            case BehaveResult.Success:
            // Example: with idx4 at 0, Tick5 succeeds and idx4 becomes 1. Because idx4 - 1 == 0,
            // Tick4 calls itself and ticks Tick6 in the same pass. If Tick6 succeeds, idx4 becomes
            // 2, the sequence resets and returns Success. If Tick6 returns Running, idx4 stays 1
            // and the next call goes straight to Tick6.
            if (++idx4 >= 2)
            {
                Reset4(sender);
                return BehaveResult.Success;
            }
            // The recursive call goes through SetActiveComponent and the debug-break check again,
            // so a break can pause the node between its two children.
            if (idx4 - 1 == 0) return Tick4(sender);
            break;
            // If either child fails, both children are reset (each only if it was ticked) and the
            // sequence fails.
            case BehaveResult.Failure:
            Reset4(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Clears the child index so the next run starts at FindEnegyPackRed, then resets both leaves.
    /// </summary>
    private void Reset4(Tree sender)
    {
        if (!rst4) return;
        idx4 = 0;
        Reset5(sender);
        Reset6(sender);
        rst4 = false;
    }


    private bool rst5;

    private BehaveResult Tick5(Tree sender)
    {
        rst5 = true;
        SetActiveComponent(5);
        if (Debugging.ShouldBreak(this, 5))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        // This action and the leaves below it pass no parameters: an empty string and 0.
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.FindEnegyPackRed, init5, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.FindEnegyPackRed;
        init5 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset5(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset5(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init5 and asks the sender to reset FindEnegyPackRed, only if Tick5 was ticked since
    /// its last reset.
    /// </summary>
    private void Reset5(Tree sender)
    {
        if (!rst5) return;
        init5 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.FindEnegyPackRed, sender, string.Empty, 0f);
        rst5 = false;
    }


    private bool rst6;

    /// <summary>
    /// Leaf for TrackEnegyPackRed, the second child of Tick4. It is reached only after
    /// FindEnegyPackRed has succeeded in the current run of the sequence.
    /// </summary>
    private BehaveResult Tick6(Tree sender)
    {
        rst6 = true;
        SetActiveComponent(6);
        if (Debugging.ShouldBreak(this, 6))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.TrackEnegyPackRed, init6, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.TrackEnegyPackRed;
        init6 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset6(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset6(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init6 and resets TrackEnegyPackRed when Tick6 was ticked.
    /// </summary>
    private void Reset6(Tree sender)
    {
        if (!rst6) return;
        init6 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.TrackEnegyPackRed, sender, string.Empty, 0f);
        rst6 = false;
    }


    private bool rst7;

    /// <summary>
    /// Leaf for IsEnegyPackHave, the condition that gates Tick2's branch. It is ticked again on
    /// every call to Tick2.
    /// </summary>
    private BehaveResult Tick7(Tree sender)
    {
        rst7 = true;
        SetActiveComponent(7);
        if (Debugging.ShouldBreak(this, 7))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.IsEnegyPackHave, init7, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.IsEnegyPackHave;
        init7 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset7(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset7(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init7 and resets IsEnegyPackHave when Tick7 was ticked.
    /// </summary>
    private void Reset7(Tree sender)
    {
        if (!rst7) return;
        init7 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.IsEnegyPackHave, sender, string.Empty, 0f);
        rst7 = false;
    }


    private bool rst8;

    /// <summary>
    /// Index of the current child of Tick8: 0 is FindAllyFlower and 1 is the Tick10 selector.
    /// </summary>
    private int idx8;

    /// <summary>
    /// Sequence of FindAllyFlower then the Tick10 selector. It advances exactly like Tick4, running
    /// the second child in the same pass once the first one succeeds.
    /// </summary>
    private BehaveResult Tick8(Tree sender)
    {
        rst8 = true;
        SetActiveComponent(8);
        if (Debugging.ShouldBreak(this, 8))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result;
        switch (idx8)
        {
            case 0:
            result = Tick9(sender);
            break;
            case 1:
            result = Tick10(sender);
            break;
            // Reached only when idx8 is already 2 or more on entry, which counts as a completed
            // sequence.
            default:
            Reset8(sender);
            return BehaveResult.Success;
        }
        switch (result)
        {
            case BehaveResult.Success:
            if (++idx8 >= 2)
            {
                Reset8(sender);
                return BehaveResult.Success;
            }
            if (idx8 - 1 == 0) return Tick8(sender);
            break;
            case BehaveResult.Failure:
            Reset8(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Resets the index and both children, FindAllyFlower and the Tick10 selector.
    /// </summary>
    private void Reset8(Tree sender)
    {
        if (!rst8) return;
        idx8 = 0;
        Reset9(sender);
        Reset10(sender);
        rst8 = false;
    }


    private bool rst9;

    /// <summary>
    /// Leaf for FindAllyFlower, the first child of Tick8.
    /// </summary>
    private BehaveResult Tick9(Tree sender)
    {
        rst9 = true;
        SetActiveComponent(9);
        if (Debugging.ShouldBreak(this, 9))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.FindAllyFlower, init9, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.FindAllyFlower;
        init9 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset9(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset9(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init9 and resets FindAllyFlower when Tick9 was ticked.
    /// </summary>
    private void Reset9(Tree sender)
    {
        if (!rst9) return;
        init9 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.FindAllyFlower, sender, string.Empty, 0f);
        rst9 = false;
    }


    private bool rst10;

    /// <summary>
    /// Index of the current child of the Tick10 selector: 0 is Tick11 and 1 is Tick13.
    /// </summary>
    private int idx10;

    /// <summary>
    /// Selector between Tick11 and Tick13, advanced like the root: a failed child moves idx10 on
    /// and returns Running, so the other child is tried on the next Tick. Example: IsOnAllyFlower
    /// succeeds, Tick12 turns that into Failure, Tick11 fails and idx10 becomes 1. On the next
    /// Tick, Tick13 checks IsOnAllyFlower again and, if it succeeds, runs RaiseAllyFlower.
    /// </summary>
    private BehaveResult Tick10(Tree sender)
    {
        rst10 = true;
        SetActiveComponent(10);
        if (Debugging.ShouldBreak(this, 10))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result;
        switch (idx10)
        {
            case 0:
            result = Tick11(sender);
            break;
            case 1:
            result = Tick13(sender);
            break;
            // Reached only if idx10 is already 2 or more on entry, in which case the selector
            // resets and fails.
            default:
            Reset10(sender);
            return BehaveResult.Failure;
        }
        switch (result)
        {
            case BehaveResult.Failure:
            if (++idx10 >= 2)
            {
                Reset10(sender);
                return BehaveResult.Failure;
            }
            break;
            case BehaveResult.Success:
            Reset10(sender);
            return BehaveResult.Success;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Resets the index and both branch sequences, each guarded by its own rst flag.
    /// </summary>
    private void Reset10(Tree sender)
    {
        if (!rst10) return;
        idx10 = 0;
        Reset11(sender);
        Reset13(sender);
        rst10 = false;
    }


    private bool rst11;

    /// <summary>
    /// Sequence with no child index: the inverted IsOnAllyFlower check in Tick12 runs on every call
    /// before TrackAllyFlower.
    /// </summary>
    private BehaveResult Tick11(Tree sender)
    {
        rst11 = true;
        SetActiveComponent(11);
        if (Debugging.ShouldBreak(this, 11))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        switch(Tick12(sender))
        {
            case BehaveResult.Failure:
            Reset11(sender);
            return BehaveResult.Failure;
            case BehaveResult.Running:
            return BehaveResult.Running;
        }
        return Tick15(sender);
    }

    /// <summary>
    /// Resets TrackAllyFlower first, then the inverted check.
    /// </summary>
    private void Reset11(Tree sender)
    {
        if (!rst11) return;
        Reset15(sender);
        Reset12(sender);
        rst11 = false;
    }

    private bool rst12;

    /// <summary>
    /// Inverted leaf: Success from IsOnAllyFlower becomes Failure and Failure becomes Success,
    /// while Running passes through unchanged.
    /// </summary>
    private BehaveResult Tick12(Tree sender)
    {
        rst12 = true;
        SetActiveComponent(12);
        if (Debugging.ShouldBreak(this, 12))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.IsOnAllyFlower, init12, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.IsOnAllyFlower;
        init12 = result != BehaveResult.Running;
        switch (result)
        {
            // Because of this swap, Tick11 goes on to TrackAllyFlower only while IsOnAllyFlower
            // fails.
            case BehaveResult.Success:
            Reset12(sender);
            return BehaveResult.Failure;
            case BehaveResult.Failure:
            Reset12(sender);
            return BehaveResult.Success;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init12 and resets IsOnAllyFlower for this leaf when Tick12 was ticked.
    /// </summary>
    private void Reset12(Tree sender)
    {
        if (!rst12) return;
        init12 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.IsOnAllyFlower, sender, string.Empty, 0f);
        rst12 = false;
    }


    private bool rst13;

    /// <summary>
    /// Sequence with no child index: IsOnAllyFlower, not inverted, is checked on every call before
    /// RaiseAllyFlower runs.
    /// </summary>
    private BehaveResult Tick13(Tree sender)
    {
        rst13 = true;
        SetActiveComponent(13);
        if (Debugging.ShouldBreak(this, 13))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        switch(Tick14(sender))
        {
            case BehaveResult.Failure:
            Reset13(sender);
            return BehaveResult.Failure;
            case BehaveResult.Running:
            return BehaveResult.Running;
        }
        return Tick16(sender);
    }

    /// <summary>
    /// Resets RaiseAllyFlower first, then the IsOnAllyFlower leaf.
    /// </summary>
    private void Reset13(Tree sender)
    {
        if (!rst13) return;
        Reset16(sender);
        Reset14(sender);
        rst13 = false;
    }

    private bool rst14;

    /// <summary>
    /// Ticks the same action as Tick12, but without inversion and with its own init14 flag. Each
    /// leaf tracks its init state separately, so IsOnAllyFlower can receive an initial tick from
    /// both leaves.
    /// </summary>
    private BehaveResult Tick14(Tree sender)
    {
        rst14 = true;
        SetActiveComponent(14);
        if (Debugging.ShouldBreak(this, 14))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.IsOnAllyFlower, init14, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.IsOnAllyFlower;
        init14 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset14(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset14(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init14 and resets IsOnAllyFlower for this leaf when Tick14 was ticked.
    /// </summary>
    private void Reset14(Tree sender)
    {
        if (!rst14) return;
        init14 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.IsOnAllyFlower, sender, string.Empty, 0f);
        rst14 = false;
    }


    private bool rst15;

    /// <summary>
    /// Leaf for TrackAllyFlower, reached only after Tick12 has succeeded, which means
    /// IsOnAllyFlower failed.
    /// </summary>
    private BehaveResult Tick15(Tree sender)
    {
        rst15 = true;
        SetActiveComponent(15);
        if (Debugging.ShouldBreak(this, 15))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.TrackAllyFlower, init15, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.TrackAllyFlower;
        init15 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset15(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset15(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init15 and resets TrackAllyFlower when Tick15 was ticked.
    /// </summary>
    private void Reset15(Tree sender)
    {
        if (!rst15) return;
        init15 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.TrackAllyFlower, sender, string.Empty, 0f);
        rst15 = false;
    }


    private bool rst16;

    /// <summary>
    /// Leaf for RaiseAllyFlower, reached only after Tick14 has reported IsOnAllyFlower as Success.
    /// </summary>
    private BehaveResult Tick16(Tree sender)
    {
        rst16 = true;
        SetActiveComponent(16);
        if (Debugging.ShouldBreak(this, 16))
        {
            bool wasPlugged = sender.Plugged;
            sender.Plugged = false;
            if (wasPlugged) return BehaveResult.Running;
        }
        BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.RaiseAllyFlower, init16, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.RaiseAllyFlower;
        init16 = result != BehaveResult.Running;
        switch (result)
        {
            case BehaveResult.Success:
            Reset16(sender);
            return BehaveResult.Success;
            case BehaveResult.Failure:
            Reset16(sender);
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Re-arms init16 and resets RaiseAllyFlower when Tick16 was ticked.
    /// </summary>
    private void Reset16(Tree sender)
    {
        if (!rst16) return;
        init16 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.RaiseAllyFlower, sender, string.Empty, 0f);
        rst16 = false;
    }
}

/*
 * Runs a fixed behaviour tree for one agent. Tick enters a root selector (Tick0) that tries three
 * guarded branches in order. Each branch's guard is a sequence of CheckAllyFullFlowerCount leaves
 * and an inverted CheckOrderType leaf, and every branch ends by ticking the same
 * BTChampionBehaviorT2 instance, ref14. Every node is a TickN/ResetN pair: TickN sets rstN so that
 * ResetN only does work for nodes touched since their last reset, and the composite nodes keep
 * their current child in an idx field so a Running child is resumed on the next tick. Action
 * leaves go through TickAgent and ResetAgent, which call the forward delegates bound by the
 * Set*Forward methods or ReflectForwards, or else fall back to the agent's own Tick and Reset.
 */
using Behave.Runtime;

public class BTChampionBehaviorT3 : Tree
{
    /// <summary>
    /// Set only by the agent-taking constructor after Debugging.Register; SetActiveComponent checks
    /// it before calling Debugging.Update, so trees built with the parameterless constructor send
    /// no debugger updates.
    /// </summary>
    bool m_DidRegisterDebug;
    /// <summary>
    /// AIF fields hold init forwards, ATF fields tick forwards and ARF fields reset forwards, one
    /// triple per supported action; TickAgent and ResetAgent read them, and a null field means the
    /// agent's own Tick or Reset is used instead.
    /// </summary>
    TickForward AIFCheckAllyFullFlowerCount;
    TickForward ATFCheckAllyFullFlowerCount;
    ResetForward ARFCheckAllyFullFlowerCount;
    TickForward AIFCheckOrderType;
    TickForward ATFCheckOrderType;
    ResetForward ARFCheckOrderType;
    TickForward AIFFindAllyFullFlower;
    TickForward ATFFindAllyFullFlower;
    ResetForward ARFFindAllyFullFlower;
    TickForward AIFGiveOrder;
    TickForward ATFGiveOrder;
    ResetForward ARFGiveOrder;
    TickForward AIFIsOnAllyFullFlower;
    TickForward ATFIsOnAllyFullFlower;
    ResetForward ARFIsOnAllyFullFlower;
    TickForward AIFTrackAllyFullFlower;
    TickForward ATFTrackAllyFullFlower;
    ResetForward ARFTrackAllyFullFlower;
    /// <summary>
    /// Current child of the root selector (0 Tick11, 1 Tick12, 2 Tick13); it survives between ticks
    /// so a Running branch is resumed, and Reset0 puts it back to 0.
    /// </summary>
    int idx0;
    /// <summary>
    /// Each rstN is set when node N is ticked and cleared by ResetN, which returns at once while it
    /// is false; a reset therefore reaches agents and ref14 only through nodes ticked since their
    /// last reset.
    /// </summary>
    bool rst0;
    bool rst1;
    bool rst2;
    /// <summary>
    /// Current child of sequence 3: 0 is Tick1, 1 is Tick2.
    /// </summary>
    int idx3;
    bool rst3;
    bool rst4;
    bool rst5;
    bool rst6;
    /// <summary>
    /// Current child of sequence 7: 0 is Tick8, 1 is Tick9.
    /// </summary>
    int idx7;
    bool rst7;
    bool rst8;
    bool rst9;
    /// <summary>
    /// Current child of sequence 10, whose order is Tick6, then Tick4, then Tick5, not numeric
    /// order.
    /// </summary>
    int idx10;
    bool rst10;
    bool rst11;
    bool rst12;
    bool rst13;
    bool rst14;
    bool rst15;
    bool rst16;

/// <summary>
/// Starts from the same defaults the field initializers give, registers with the debugger, then
/// calls Init(agent); the agent's methods are bound as action forwards only when reflectAgent is
/// true.
/// </summary>
internal BTChampionBehaviorT3(IAgent agent, ICollection collection, bool reflectAgent)
    {
        m_Plugged = true;
        init1 = true;
        init2 = true;
        init4 = true;
        init5 = true;
        init6 = true;
        init8 = true;
        init9 = true;
        ref14 = new BTChampionBehaviorT2();
        Core.Init();
        ActiveCollection = collection;
        ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
        // Unknown marks "nothing ticked yet". Reset puts the same sentinels back.
        LastTickedAction = LastTicked = ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
        // -1 means no node has run yet; SetActiveComponent overwrites it as soon as a node is
        // ticked.
        ActiveComponent = -1;
        TickInit = TickActive = false;

        Behave.Debugger.Debugging.Register(this, agent);
        m_DidRegisterDebug = true;

        Init(agent);
        if (reflectAgent)
        {
            ReflectForwards(agent);
        }
    }
    
    /// <summary>
    /// This overload always reflects forwards from the agent.
    /// </summary>
    internal BTChampionBehaviorT3(IAgent agent, ICollection collection) : this(agent, collection, true)
    {
    }

    /// <summary>
    /// Read and written by the breakpoint code in every TickN through sender.Plugged.
    /// </summary>
    bool m_Plugged = true;

    /// <summary>
    /// Each initN is true when the next TickAgent call for leaf N should be an init tick; TickN
    /// sets it to whether the leaf finished (any result but Running), and ResetN restores true.
    /// </summary>
    bool init1 = true;
    bool init2 = true;
    bool init4 = true;
    bool init5 = true;
    bool init6 = true;
    bool init8 = true;
    bool init9 = true;

    /// <summary>
    /// One referenced subtree shared by nodes 14, 15 and 16; all three tick and reset this same
    /// instance, so its internal state carries over whichever branch drives it.
    /// </summary>
    BTChampionBehaviorT2 ref14 = new BTChampionBehaviorT2();

    /// <summary>
    /// Runs only Core.Init: no debugger registration, no Init and no forward reflection, so
    /// m_DidRegisterDebug stays false.
    /// </summary>
    internal BTChampionBehaviorT3() { Core.Init(); }
    /// <summary>
    /// The six action ids this tree dispatches in TickAgent and accepts in the Set*Forward methods.
    /// </summary>
    static int[] sa = new int[] {
        (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount,
        (int)BLChampionBehavior.ActionType.CheckOrderType,
        (int)BLChampionBehavior.ActionType.FindAllyFullFlower,
        (int)BLChampionBehavior.ActionType.GiveOrder,
        (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower,
        (int)BLChampionBehavior.ActionType.TrackAllyFullFlower,
    };
    public override System.Type LibraryActions { get { return typeof(BLChampionBehavior.ActionType); } }
    public override int[] SupportedActions { get { return sa; } }
    public override float Frequency { get { return 1.000000f; } }
    public override string Name { get { return "CommandTree"; } }
    public override string ToString() { return Name; } public override int DataSize { get { return 167; } }
    /// <summary>
    /// Unregisters from the debugger when the object is finalized.
    /// </summary>
    ~BTChampionBehaviorT3() { Behave.Debugger.Debugging.Unregister(this); }
public override bool DebugAvailable
{
    get
    {
        return true;
    }
}

public override byte[] AssetData
{
    get
    {
        return BLChampionBehavior.TreeAssetData(3, this);
    }
}

public override bool Plugged
{
    get
    {
        return m_Plugged;
    }
    set
    {
        m_Plugged = value;
    }
}

/// <summary>
/// Records which node is executing, for the debugger. Nodes 14, 15 and 16 all point
/// ActiveReferenceTree at ref14, and any other id clears it.
/// </summary>
private void SetActiveComponent(int id)
{
    ActiveComponent = id;
    switch (id)
    {
case 14:
    ActiveReferenceTree = ref14;
    break;
case 15:
    ActiveReferenceTree = ref14;
    break;
case 16:
    ActiveReferenceTree = ref14;
    break;
    default:
        ActiveReferenceTree = null;
        break;
    }

    // A reference tree whose ID is 0 is registered with the debugger here, at the moment one of
    // nodes 14 to 16 becomes active.
    if (ActiveReferenceTree != null && ActiveReferenceTree.ID == 0)
    {
        Behave.Debugger.Debugging.RegisterReferenceTree(ActiveReferenceTree);
    }

    if (m_DidRegisterDebug)
    {
        Behave.Debugger.Debugging.Update(this);
    }
}

/// <summary>
/// Publishes agent and data on this tree only for the length of the root tick, then clears them. A
/// Reset called during the tick only sets ResetRequest, and it is carried out here once TickActive
/// is false again.
/// </summary>
public override BehaveResult Tick(IAgent agent, Tree sender, object data)
{
    TickActive = true;
    ActiveAgent = agent;
    ActiveData = data;
    LastTickTime = Resources.Time;
    BehaveResult result = Tick0(sender);
    ActiveData = null;
    ActiveAgent = null;
    TickActive = false;
    if (ResetRequest)
    {
        Reset(agent, sender, data);
    }

    return result;
}

/// <summary>
/// While a tick is in progress, the reset is deferred through ResetRequest instead of pulling state
/// out from under the running nodes. Otherwise it resets from the root and restores the Unknown
/// sentinels.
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
    Reset0(sender);
    ActiveData = null;
    ActiveAgent = null;
    LastTickedAction = LastTicked = (int)BLChampionBehavior.ActionType.Unknown;
    LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
    ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
}

/// <summary>
/// Dispatches one action leaf by id. On an init tick the init forward runs first, and only a
/// Failure from it skips the tick step; if no init forward is bound, result stays Success and the
/// tick goes ahead. The tick step uses the tick forward, or else sender.ActiveAgent.Tick.
/// </summary>
public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
{
    BehaveResult result = BehaveResult.Success;
    ActiveID = id;
    TickInit = init;
    ActiveStringParameter = stringParameter;
    ActiveFloatParameter = floatParameter;
    switch (id)
    {
        case (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount: 
            if (init)
            {
                if (AIFCheckAllyFullFlowerCount != null)
                {
                    result = AIFCheckAllyFullFlowerCount(sender);
                }
                // Example: an init forward that returns Running or Success falls through, so the
                // tick forward still runs and its result replaces the init result.
                if (result == BehaveResult.Failure)
                {
                    break;
                }
            }

            if (ATFCheckAllyFullFlowerCount != null)
            {
                result = ATFCheckAllyFullFlowerCount(sender);
            }
            else
            {
                result = sender.ActiveAgent.Tick(sender);
            }
            break;
        case (int)BLChampionBehavior.ActionType.CheckOrderType: 
            if (init)
            {
                if (AIFCheckOrderType != null)
                {
                    result = AIFCheckOrderType(sender);
                }
                if (result == BehaveResult.Failure)
                {
                    break;
                }
            }

            if (ATFCheckOrderType != null)
            {
                result = ATFCheckOrderType(sender);
            }
            else
            {
                result = sender.ActiveAgent.Tick(sender);
            }
            break;
        case (int)BLChampionBehavior.ActionType.FindAllyFullFlower: 
            if (init)
            {
                if (AIFFindAllyFullFlower != null)
                {
                    result = AIFFindAllyFullFlower(sender);
                }
                if (result == BehaveResult.Failure)
                {
                    break;
                }
            }

            if (ATFFindAllyFullFlower != null)
            {
                result = ATFFindAllyFullFlower(sender);
            }
            else
            {
                result = sender.ActiveAgent.Tick(sender);
            }
            break;
        case (int)BLChampionBehavior.ActionType.GiveOrder: 
            if (init)
            {
                if (AIFGiveOrder != null)
                {
                    result = AIFGiveOrder(sender);
                }
                if (result == BehaveResult.Failure)
                {
                    break;
                }
            }

            if (ATFGiveOrder != null)
            {
                result = ATFGiveOrder(sender);
            }
            else
            {
                result = sender.ActiveAgent.Tick(sender);
            }
            break;
        case (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower: 
            if (init)
            {
                if (AIFIsOnAllyFullFlower != null)
                {
                    result = AIFIsOnAllyFullFlower(sender);
                }
                if (result == BehaveResult.Failure)
                {
                    break;
                }
            }

            if (ATFIsOnAllyFullFlower != null)
            {
                result = ATFIsOnAllyFullFlower(sender);
            }
            else
            {
                result = sender.ActiveAgent.Tick(sender);
            }
            break;
        case (int)BLChampionBehavior.ActionType.TrackAllyFullFlower: 
            if (init)
            {
                if (AIFTrackAllyFullFlower != null)
                {
                    result = AIFTrackAllyFullFlower(sender);
                }
                if (result == BehaveResult.Failure)
                {
                    break;
                }
            }

            if (ATFTrackAllyFullFlower != null)
            {
                result = ATFTrackAllyFullFlower(sender);
            }
            else
            {
                result = sender.ActiveAgent.Tick(sender);
            }
            break;
        // An id outside the six supported actions is logged and fails the leaf.
        default: 
            Resources.LogError("Tree evaluation error: Invalid ID: " + id);
            result = BehaveResult.Failure;
            break;
        }

        // Clears the per-call context so the next dispatch never sees a stale id or parameters.
        ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        ActiveStringParameter = string.Empty;
        ActiveFloatParameter = 0f;
        // A debugger override for this action replaces whatever result the forward or agent
        // produced.
        if (BLChampionBehavior.IsAction(id))
        {
            string act = ((BLChampionBehavior.ActionType)id).ToString();
            if (Behave.Debugger.Debugging.HasOverride(sender, act))
            {
                result = Behave.Debugger.Debugging.GetOverride(sender, act);
            }
        }

        return result;
}

/// <summary>
/// Resets one action leaf through its reset forward, or else through sender.ActiveAgent.Reset.
/// Unsupported ids fall through the switch without logging, and the context is still cleared
/// afterwards.
/// </summary>
public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
{
    ActiveID = id;
    ActiveStringParameter = stringParameter;
    ActiveFloatParameter = floatParameter;
    switch (id)
    {
            case (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount: 
                if (ARFCheckAllyFullFlowerCount != null)
                {
                    ARFCheckAllyFullFlowerCount(sender);
                }
                 else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.CheckOrderType: 
                if (ARFCheckOrderType != null)
                {
                    ARFCheckOrderType(sender);
                }
                 else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.FindAllyFullFlower: 
                if (ARFFindAllyFullFlower != null)
                {
                    ARFFindAllyFullFlower(sender);
                }
                 else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.GiveOrder: 
                if (ARFGiveOrder != null)
                {
                    ARFGiveOrder(sender);
                }
                 else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower: 
                if (ARFIsOnAllyFullFlower != null)
                {
                    ARFIsOnAllyFullFlower(sender);
                }
                 else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFullFlower: 
                if (ARFTrackAllyFullFlower != null)
                {
                    ARFTrackAllyFullFlower(sender);
                }
                 else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
        }

        ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        ActiveStringParameter = string.Empty;
        ActiveFloatParameter = 0f;
    }

    /// <summary>
    /// Stores an init forward for a supported action and returns true. For any other id it returns
    /// false and changes nothing.
    /// </summary>
    public override bool SetInitForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount: 
                AIFCheckAllyFullFlowerCount = forward;
                break;
            case (int)BLChampionBehavior.ActionType.CheckOrderType: 
                AIFCheckOrderType = forward;
                break;
            case (int)BLChampionBehavior.ActionType.FindAllyFullFlower: 
                AIFFindAllyFullFlower = forward;
                break;
            case (int)BLChampionBehavior.ActionType.GiveOrder: 
                AIFGiveOrder = forward;
                break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower: 
                AIFIsOnAllyFullFlower = forward;
                break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFullFlower: 
                AIFTrackAllyFullFlower = forward;
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Same contract as SetInitForward, for the tick forwards TickAgent calls each time.
    /// </summary>
    public override bool SetTickForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount: 
                ATFCheckAllyFullFlowerCount = forward;
                break;
            case (int)BLChampionBehavior.ActionType.CheckOrderType: 
                ATFCheckOrderType = forward;
                break;
            case (int)BLChampionBehavior.ActionType.FindAllyFullFlower: 
                ATFFindAllyFullFlower = forward;
                break;
            case (int)BLChampionBehavior.ActionType.GiveOrder: 
                ATFGiveOrder = forward;
                break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower: 
                ATFIsOnAllyFullFlower = forward;
                break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFullFlower: 
                ATFTrackAllyFullFlower = forward;
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Same contract again, for the reset forwards ResetAgent calls.
    /// </summary>
    public override bool SetResetForward(int id, ResetForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount: 
                ARFCheckAllyFullFlowerCount = forward;
                break;
            case (int)BLChampionBehavior.ActionType.CheckOrderType: 
                ARFCheckOrderType = forward;
                break;
            case (int)BLChampionBehavior.ActionType.FindAllyFullFlower: 
                ARFFindAllyFullFlower = forward;
                break;
            case (int)BLChampionBehavior.ActionType.GiveOrder: 
                ARFGiveOrder = forward;
                break;
            case (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower: 
                ARFIsOnAllyFullFlower = forward;
                break;
            case (int)BLChampionBehavior.ActionType.TrackAllyFullFlower: 
                ARFTrackAllyFullFlower = forward;
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Passes all 18 forward fields, with target, to Resources.ClearDelegate, so the init, tick and
    /// reset forwards of every action are handled alike.
    /// </summary>
    public override void ResetForwards(object target)
    {
        Resources.ClearDelegate<TickForward>(ref AIFCheckAllyFullFlowerCount, target);
        Resources.ClearDelegate<TickForward>(ref ATFCheckAllyFullFlowerCount, target);
        Resources.ClearDelegate<ResetForward>(ref ARFCheckAllyFullFlowerCount, target);
        Resources.ClearDelegate<TickForward>(ref AIFCheckOrderType, target);
        Resources.ClearDelegate<TickForward>(ref ATFCheckOrderType, target);
        Resources.ClearDelegate<ResetForward>(ref ARFCheckOrderType, target);
        Resources.ClearDelegate<TickForward>(ref AIFFindAllyFullFlower, target);
        Resources.ClearDelegate<TickForward>(ref ATFFindAllyFullFlower, target);
        Resources.ClearDelegate<ResetForward>(ref ARFFindAllyFullFlower, target);
        Resources.ClearDelegate<TickForward>(ref AIFGiveOrder, target);
        Resources.ClearDelegate<TickForward>(ref ATFGiveOrder, target);
        Resources.ClearDelegate<ResetForward>(ref ARFGiveOrder, target);
        Resources.ClearDelegate<TickForward>(ref AIFIsOnAllyFullFlower, target);
        Resources.ClearDelegate<TickForward>(ref ATFIsOnAllyFullFlower, target);
        Resources.ClearDelegate<ResetForward>(ref ARFIsOnAllyFullFlower, target);
        Resources.ClearDelegate<TickForward>(ref AIFTrackAllyFullFlower, target);
        Resources.ClearDelegate<TickForward>(ref ATFTrackAllyFullFlower, target);
        Resources.ClearDelegate<ResetForward>(ref ARFTrackAllyFullFlower, target);
    }

    /// <summary>
    /// Binds forwards for each action through the base overload, by the action name with "Action"
    /// appended; a null target binds nothing.
    /// </summary>
    public override void ReflectForwards(object target)
    {
        if (target != null)
        {
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, "CheckAllyFullFlowerCountAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.CheckOrderType, "CheckOrderTypeAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.FindAllyFullFlower, "FindAllyFullFlowerAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.GiveOrder, "GiveOrderAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.IsOnAllyFullFlower, "IsOnAllyFullFlowerAction");
            ReflectForwards(target, (int)BLChampionBehavior.ActionType.TrackAllyFullFlower, "TrackAllyFullFlowerAction");
        }
    }




    /// <summary>
    /// Root selector. Example: Tick11 fails, so idx0 becomes 1 and Tick0 calls itself to try Tick12
    /// in the same tick; if Tick12 returns Running, idx0 stays 1 and the next tick resumes Tick12
    /// directly.
    /// </summary>
    private BehaveResult Tick0(Tree sender)
{
    rst0 = true;
    SetActiveComponent(0);
    // Breakpoint handling: if sender is plugged, it is unplugged and Running is returned to pause.
    // If it is already unplugged, the node carries on, so the following tick steps past the
    // breakpoint.
    if (Behave.Debugger.Debugging.ShouldBreak(this, 0))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval;
    switch (idx0)
    {
        case 0: eval = Tick11(sender); break;
        case 1: eval = Tick12(sender); break;
        case 2: eval = Tick13(sender); break;
        // An index beyond the last child resets the selector and fails.
        default: 
            Reset0(sender);
            return BehaveResult.Failure;
    }
    switch (eval)
    {
        case BehaveResult.Failure:
            // All three branches failing (idx0 reaching 3) fails the root and resets it, so the
            // next tick starts again at Tick11.
            if (++idx0 >= 3)
            {
                Reset0(sender);
                return BehaveResult.Failure;
            }
            // Every in-range case recurses, so a failed branch hands over to the next one within
            // the same tick rather than waiting a frame.
            switch (idx0 - 1)
            {
                case 0: return Tick0(sender);
                case 1: return Tick0(sender);
                case 2: return Tick0(sender);
            } 
            return BehaveResult.Running;
        // Any branch succeeding resets the whole selector, so the next tick re-evaluates from
        // Tick11.
        case BehaveResult.Success:
            Reset0(sender);
            return BehaveResult.Success;
    }
    return BehaveResult.Running;
}

/// <summary>
/// Resets all three branches in order; each one's own rst flag turns the call into a no-op for
/// branches that were never reached.
/// </summary>
private void Reset0(Tree sender)
{
    if (!rst0)
    {
        return;
    }
    idx0 = 0;
    Reset11(sender);
    Reset12(sender);
    Reset13(sender);
    rst0 = false;
}

/// <summary>
/// Action leaf: CheckAllyFullFlowerCount with the parameters "LTEQ" and 3; its result is returned
/// unchanged.
/// </summary>
private BehaveResult Tick1(Tree sender)
{
    rst1 = true;
    SetActiveComponent(1);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 1))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, init1, sender, "LTEQ", 3f);
    // Records the last ticked action on sender before the result is examined, so it is set even
    // when the action is still running.
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount;
    // Example: a Running result sets init1 to false, so the next tick continues the action without
    // re-initialising it; Success or Failure sets it back to true.
    init1 = (eval != BehaveResult.Running);
    switch (eval)
    {
        case BehaveResult.Success:
            Reset1(sender);
            return BehaveResult.Success;
        case BehaveResult.Failure:
            Reset1(sender);
            return BehaveResult.Failure;
    }
    return BehaveResult.Running;
}

/// <summary>
/// Guarded by rst1, so the agent's reset for this action happens at most once per tick-to-reset
/// cycle.
/// </summary>
private void Reset1(Tree sender)
{
    if (!rst1)
    {
        return;
    }
    init1 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, sender, "LTEQ", 3f);
    rst1 = false;
}

/// <summary>
/// Inverted leaf: CheckOrderType with "Expansion" is run, and its Success becomes Failure and its
/// Failure becomes Success, so sequence 3 passes only when that check fails.
/// </summary>
private BehaveResult Tick2(Tree sender)
{
    rst2 = true;
    SetActiveComponent(2);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 2))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckOrderType, init2, sender, "Expansion", 0f);
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckOrderType;
    init2 = (eval != BehaveResult.Running);
    switch (eval)
    {
        case BehaveResult.Success:
            Reset2(sender);
            return BehaveResult.Failure;
        case BehaveResult.Failure:
            Reset2(sender);
            return BehaveResult.Success;
    }
    return BehaveResult.Running;
}

private void Reset2(Tree sender)
{
    if (!rst2)
    {
        return;
    }
    init2 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckOrderType, sender, "Expansion", 0f);
    rst2 = false;
}

/// <summary>
/// Sequence guard for the first branch: Tick1, then Tick2. A failing child fails the sequence at
/// once and resets it.
/// </summary>
private BehaveResult Tick3(Tree sender)
{
    rst3 = true;
    SetActiveComponent(3);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 3))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval;
    switch (idx3)
    {
        case 0: eval = Tick1(sender); break;
        case 1: eval = Tick2(sender); break;
        // An index past both children counts as the sequence having finished, so it resets and
        // succeeds.
        default: 
            Reset3(sender);
            return BehaveResult.Success;
    }
    switch (eval)
    {
        case BehaveResult.Success:
            if (++idx3 >= 2)
            {
                Reset3(sender);
                return BehaveResult.Success;
            }
            // After Tick1 succeeds, idx3 becomes 1 and Tick3 recurses to run Tick2 within the same
            // tick.
            switch (idx3 - 1)
            {
                case 0: return Tick3(sender);
            } 
            return BehaveResult.Running;
        case BehaveResult.Failure:
            Reset3(sender);
            return BehaveResult.Failure;
    }
    return BehaveResult.Running;
}

/// <summary>
/// Resets the index and both leaves, so the next evaluation starts again at Tick1.
/// </summary>
private void Reset3(Tree sender)
{
    if (!rst3)
    {
        return;
    }
    idx3 = 0;
    Reset1(sender);
    Reset2(sender);
    rst3 = false;
}

/// <summary>
/// Action leaf: CheckAllyFullFlowerCount with "LTEQ" and 8; its result is passed through unchanged.
/// </summary>
private BehaveResult Tick4(Tree sender)
{
    rst4 = true;
    SetActiveComponent(4);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 4))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, init4, sender, "LTEQ", 8f);
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount;
    init4 = (eval != BehaveResult.Running);
    switch (eval)
    {
        case BehaveResult.Success:
            Reset4(sender);
            return BehaveResult.Success;
        case BehaveResult.Failure:
            Reset4(sender);
            return BehaveResult.Failure;
    }
    return BehaveResult.Running;
}

private void Reset4(Tree sender)
{
    if (!rst4)
    {
        return;
    }
    init4 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, sender, "LTEQ", 8f);
    rst4 = false;
}

/// <summary>
/// Inverted leaf: CheckOrderType with "Occupation", with Success and Failure swapped as in Tick2.
/// </summary>
private BehaveResult Tick5(Tree sender)
{
    rst5 = true;
    SetActiveComponent(5);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 5))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckOrderType, init5, sender, "Occupation", 0f);
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckOrderType;
    init5 = (eval != BehaveResult.Running);
    switch (eval)
    {
        case BehaveResult.Success:
            Reset5(sender);
            return BehaveResult.Failure;
        case BehaveResult.Failure:
            Reset5(sender);
            return BehaveResult.Success;
    }
    return BehaveResult.Running;
}

private void Reset5(Tree sender)
{
    if (!rst5)
    {
        return;
    }
    init5 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckOrderType, sender, "Occupation", 0f);
    rst5 = false;
}

/// <summary>
/// Action leaf: CheckAllyFullFlowerCount with "GT" and 3; its result is passed through unchanged.
/// </summary>
private BehaveResult Tick6(Tree sender)
{
    rst6 = true;
    SetActiveComponent(6);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 6))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, init6, sender, "GT", 3f);
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount;
    init6 = (eval != BehaveResult.Running);
    switch (eval)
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

private void Reset6(Tree sender)
{
    if (!rst6)
    {
        return;
    }
    init6 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, sender, "GT", 3f);
    rst6 = false;
}

/// <summary>
/// Sequence guard for the third branch: Tick8, then Tick9, following the same index and recursion
/// scheme as Tick3.
/// </summary>
private BehaveResult Tick7(Tree sender)
{
    rst7 = true;
    SetActiveComponent(7);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 7))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval;
    switch (idx7)
    {
        case 0: eval = Tick8(sender); break;
        case 1: eval = Tick9(sender); break;
        default: 
            Reset7(sender);
            return BehaveResult.Success;
    }
    switch (eval)
    {
        case BehaveResult.Success:
            if (++idx7 >= 2)
            {
                Reset7(sender);
                return BehaveResult.Success;
            }
            switch (idx7 - 1)
            {
                case 0: return Tick7(sender);
            } 
            return BehaveResult.Running;
        case BehaveResult.Failure:
            Reset7(sender);
            return BehaveResult.Failure;
    }
    return BehaveResult.Running;
}

private void Reset7(Tree sender)
{
    if (!rst7)
    {
        return;
    }
    idx7 = 0;
    Reset8(sender);
    Reset9(sender);
    rst7 = false;
}

/// <summary>
/// Action leaf: CheckAllyFullFlowerCount with "GT" and 8; its result is passed through unchanged.
/// </summary>
private BehaveResult Tick8(Tree sender)
{
    rst8 = true;
    SetActiveComponent(8);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 8))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, init8, sender, "GT", 8f);
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount;
    init8 = (eval != BehaveResult.Running);
    switch (eval)
    {
        case BehaveResult.Success:
            Reset8(sender);
            return BehaveResult.Success;
        case BehaveResult.Failure:
            Reset8(sender);
            return BehaveResult.Failure;
    }
    return BehaveResult.Running;
}

private void Reset8(Tree sender)
{
    if (!rst8)
    {
        return;
    }
    init8 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, sender, "GT", 8f);
    rst8 = false;
}

/// <summary>
/// Inverted leaf: CheckOrderType with "Attack", with Success and Failure swapped as in Tick2.
/// </summary>
private BehaveResult Tick9(Tree sender)
{
    rst9 = true;
    SetActiveComponent(9);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 9))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval = sender.TickAgent((int)BLChampionBehavior.ActionType.CheckOrderType, init9, sender, "Attack", 0f);
    sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.CheckOrderType;
    init9 = (eval != BehaveResult.Running);
    switch (eval)
    {
        case BehaveResult.Success:
            Reset9(sender);
            return BehaveResult.Failure;
        case BehaveResult.Failure:
            Reset9(sender);
            return BehaveResult.Success;
    }
    return BehaveResult.Running;
}

private void Reset9(Tree sender)
{
    if (!rst9)
    {
        return;
    }
    init9 = true;
    sender.ResetAgent((int)BLChampionBehavior.ActionType.CheckOrderType, sender, "Attack", 0f);
    rst9 = false;
}

/// <summary>
/// Sequence guard for the second branch, run as Tick6, then Tick4, then Tick5. Example: Tick6
/// succeeds (idx10 becomes 1) and Tick4 succeeds (idx10 becomes 2), each time recursing; when Tick5
/// succeeds, idx10 reaches 3 and the sequence succeeds.
/// </summary>
private BehaveResult Tick10(Tree sender)
{
    rst10 = true;
    SetActiveComponent(10);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 10))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    BehaveResult eval;
    switch (idx10)
    {
        case 0: eval = Tick6(sender); break;
        case 1: eval = Tick4(sender); break;
        case 2: eval = Tick5(sender); break;
        default: 
            Reset10(sender);
            return BehaveResult.Success;
    }
    switch (eval)
    {
        case BehaveResult.Success:
            if (++idx10 >= 3)
            {
                Reset10(sender);
                return BehaveResult.Success;
            }
            // Both in-range cases recurse, so all three children can finish in one tick when none
            // returns Running.
            switch (idx10 - 1)
            {
                case 0: return Tick10(sender);
                case 1: return Tick10(sender);
            } 
            return BehaveResult.Running;
        case BehaveResult.Failure:
            Reset10(sender);
            return BehaveResult.Failure;
    }
    return BehaveResult.Running;
}

/// <summary>
/// The leaves are reset in the sequence's own order, 6, 4, 5.
/// </summary>
private void Reset10(Tree sender)
{
    if (!rst10)
    {
        return;
    }
    idx10 = 0;
    Reset6(sender);
    Reset4(sender);
    Reset5(sender);
    rst10 = false;
}

/// <summary>
/// First branch: guard Tick3, then ref14 through Tick14. Tick3 resets itself on success, so the
/// guard is evaluated again from Tick1 on every tick, even while ref14 is Running. If the guard
/// fails, Reset11 resets ref14 and the root moves on to the next branch.
/// </summary>
private BehaveResult Tick11(Tree sender)
{
    rst11 = true;
    SetActiveComponent(11);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 11))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    switch (Tick3(sender))
    {
        case BehaveResult.Failure:
            Reset11(sender);
            return BehaveResult.Failure;
        // A Running guard returns Running without ticking ref14 on this tick.
        case BehaveResult.Running:
            return BehaveResult.Running;
    }
    return Tick14(sender);
}

/// <summary>
/// Resets the referenced tree before the guard sequence.
/// </summary>
private void Reset11(Tree sender)
{
    if (!rst11)
    {
        return;
    }
    Reset14(sender);
    Reset3(sender);
    rst11 = false;
}

/// <summary>
/// Second branch: guard Tick10, then ref14 through Tick15, with the same re-checking and reset
/// behaviour as Tick11.
/// </summary>
private BehaveResult Tick12(Tree sender)
{
    rst12 = true;
    SetActiveComponent(12);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 12))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    switch (Tick10(sender))
    {
        case BehaveResult.Failure:
            Reset12(sender);
            return BehaveResult.Failure;
        case BehaveResult.Running:
            return BehaveResult.Running;
    }
    return Tick15(sender);
}

private void Reset12(Tree sender)
{
    if (!rst12)
    {
        return;
    }
    Reset15(sender);
    Reset10(sender);
    rst12 = false;
}

/// <summary>
/// Third branch: guard Tick7, then ref14 through Tick16, with the same pattern as Tick11.
/// </summary>
private BehaveResult Tick13(Tree sender)
{
    rst13 = true;
    SetActiveComponent(13);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 13))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    switch (Tick7(sender))
    {
        case BehaveResult.Failure:
            Reset13(sender);
            return BehaveResult.Failure;
        case BehaveResult.Running:
            return BehaveResult.Running;
    }
    return Tick16(sender);
}

private void Reset13(Tree sender)
{
    if (!rst13)
    {
        return;
    }
    Reset16(sender);
    Reset7(sender);
    rst13 = false;
}

/// <summary>
/// Ticks ref14 with the agent and data currently published on sender; a finished result resets
/// ref14 so it starts fresh the next time it is run.
/// </summary>
private BehaveResult Tick14(Tree sender)
{
    rst14 = true;
    SetActiveComponent(14);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 14))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    switch (ref14.Tick(sender.ActiveAgent, sender, sender.ActiveData))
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
/// rst14, rst15 and rst16 are separate flags, so the shared ref14 may be reset through whichever of
/// nodes 14 to 16 last ticked it.
/// </summary>
private void Reset14(Tree sender)
{
    if (!rst14)
    {
        return;
    }
    ref14.Reset(sender.ActiveAgent, sender, sender.ActiveData);
    rst14 = false;
}

/// <summary>
/// Same as Tick14, for the second branch.
/// </summary>
private BehaveResult Tick15(Tree sender)
{
    rst15 = true;
    SetActiveComponent(15);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 15))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    switch (ref14.Tick(sender.ActiveAgent, sender, sender.ActiveData))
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
/// Resets the shared ref14 on behalf of node 15 only if node 15 ticked it.
/// </summary>
private void Reset15(Tree sender)
{
    if (!rst15)
    {
        return;
    }
    ref14.Reset(sender.ActiveAgent, sender, sender.ActiveData);
    rst15 = false;
}

/// <summary>
/// Same as Tick14, for the third branch.
/// </summary>
private BehaveResult Tick16(Tree sender)
{
    rst16 = true;
    SetActiveComponent(16);
    if (Behave.Debugger.Debugging.ShouldBreak(this, 16))
    {
        bool pause = sender.Plugged;
        sender.Plugged = false;
        if (pause)
        {
            return BehaveResult.Running;
        }
    }
    
    switch (ref14.Tick(sender.ActiveAgent, sender, sender.ActiveData))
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
/// Resets the shared ref14 on behalf of node 16 only if node 16 ticked it.
/// </summary>
private void Reset16(Tree sender)
{
    if (!rst16)
    {
        return;
    }
    ref14.Reset(sender.ActiveAgent, sender, sender.ActiveData);
    rst16 = false;
}

}

/*
 * Runs a fixed behavior tree for one agent. Each Tick goes through Tick0, which checks whether an
 * enemy champion is near and, once that check succeeds, steps through InstallBomb, Idle and Turn
 * in order, one child per tick. Leaf nodes call back into TickAgent on the sender tree, which
 * dispatches by action ID to delegates set through SetInitForward, SetTickForward and
 * SetResetForward or found by ReflectForwards, falling back to the agent's own Tick or Reset.
 * Per-node rst flags mark which nodes have run, so Reset0 and its children undo only those, and
 * init flags make a leaf's init delegate run only on its first tick of a run. A Reset asked for
 * during a tick is put off until the tick ends, and the debugger is told of each active node and
 * may pause it or override an action result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Behave.Runtime;

public class BTChampionBehaviorT0 : Tree
{
    /// <summary>
    /// Set once the full constructor has registered this tree with the debugger; SetActiveComponent
    /// only pushes debugger updates when it is true, so trees built with the parameterless
    /// constructor never send them.
    /// </summary>
    bool m_DidRegisterDebug = false;

    /// <summary>
    /// Per-action delegates: AIF runs on an action's init tick, ATF on every tick and ARF on reset;
    /// a null entry makes TickAgent or ResetAgent fall back to the active agent's own Tick or
    /// Reset.
    /// </summary>
    TickForward AIFIdle;
    TickForward ATFIdle;
    ResetForward ARFIdle;
    TickForward AIFInstallBomb;
    TickForward ATFInstallBomb;
    ResetForward ARFInstallBomb;
    TickForward AIFIsEnemyChampExistNearly;
    TickForward ATFIsEnemyChampExistNearly;
    ResetForward ARFIsEnemyChampExistNearly;
    TickForward AIFTurn;
    TickForward ATFTurn;
    ResetForward ARFTurn;


    /// <summary>
    /// Builds a tree ready to tick: the init flags start true so each leaf's first tick runs its
    /// init delegate, and all tracked IDs start at Unknown. The tree is registered with the
    /// debugger before Init runs, and forwards are reflected from the agent only when reflectAgent
    /// is true.
    /// </summary>
    internal BTChampionBehaviorT0(Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection, bool reflectAgent)
    {
        this.m_Plugged = true;
        this.init1 = true;
        this.init2 = true;
        this.init4 = true;
        this.init5 = true;
        Behave.Runtime.Core.Init();
        this.ActiveCollection = collection;
        this.ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
        this.LastTickedAction = (int)BLChampionBehavior.ActionType.Unknown;
        this.LastTicked = (int)BLChampionBehavior.ActionType.Unknown;
        this.ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        this.LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
        this.ActiveComponent = -1;
        this.TickInit = false;
        this.TickActive = false;
        Behave.Debugger.Debugging.Register(this, agent);
        this.m_DidRegisterDebug = true;
        this.Init(agent);

        if (reflectAgent)
        {
            this.ReflectForwards(agent);
        }
    }

    /// <summary>
    /// Same as the full constructor with reflectAgent true, so forwards are looked up on the agent.
    /// </summary>
    internal BTChampionBehaviorT0(Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection)
    : this(agent, collection, true)
    {
    }

    /// <summary>
    /// Backing field for Plugged; a debugger break in any node sets the sender's Plugged to false.
    /// </summary>
    bool m_Plugged = true;

    /// <summary>
    /// rstN is true while node N has run since its last reset; each ResetN returns at once when its
    /// flag is false, so resetting a parent touches only the children that were actually ticked.
    /// </summary>
    bool rst0;
    bool rst1;
    bool rst2;
    /// <summary>
    /// Index of the next child of sequence node 3: 0 is InstallBomb, 1 is Idle, 2 is Turn; Reset3
    /// sets it back to 0.
    /// </summary>
    int idx3;
    bool rst3;
    bool rst4;
    bool rst5;
    /// <summary>
    /// initN is passed to TickAgent for leaf N; it stays false while the leaf returns Running and
    /// goes back to true on any other result or on reset, so the init delegate runs once per run of
    /// the action.
    /// </summary>
    bool init1 = true;
    bool init2 = true;
    bool init4 = true;
    bool init5 = true;
    /// <summary>
    /// Builds a bare tree that only initializes the runtime core; it is not registered with the
    /// debugger and has no agent, collection or forwards set.
    /// </summary>
    internal BTChampionBehaviorT0()
    {
        Behave.Runtime.Core.Init();
    }

    /// <summary>
    /// Action IDs this tree can call, one per leaf; the same four IDs appear in every switch below.
    /// </summary>
    static int[] sa = {
        (int)BLChampionBehavior.ActionType.Idle,
        (int)BLChampionBehavior.ActionType.InstallBomb,
        (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly,
        (int)BLChampionBehavior.ActionType.Turn,
    };

    /// <summary>
    /// Library to load actions called by this Tree from. Actions must be exposed to Behave! to be used.
    /// </summary>
    public override System.Type LibraryActions
    {
        get { return typeof(BLChampionBehavior.ActionType); }
    }

    public override int[] SupportedActions
    {
        get { return sa; }
    }

    /// <summary>
    /// The tick frequency of this tree when ticked.
    /// </summary>
    public override float Frequency
    {
        get { return 1f; }
    }

    /// <summary>
    /// The name of this Tree.
    /// </summary>
    public override string Name
    {
        get { return "AttackTree"; }
    }
    /// <summary>
    /// Returns the constant Name, so debug output and logs show the tree's name.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// The data size of the tree, equal to the sum of states of non-plugged nodes at initialization.
    /// </summary>
    public override int DataSize
    {
        get { return 63; }
    }

    /// <summary>
    /// Removes the debugger registration made by the full constructor when the tree is collected.
    /// </summary>
    ~BTChampionBehaviorT0()
    {
        Behave.Debugger.Debugging.Unregister(this);
    }

    /// <summary>
    /// Flag denoting if debugging is enabled for this tree.
    /// </summary>
    public override bool DebugAvailable
    {
        get { return true; }
    }

    /// <summary>
    /// The asset data for this tree for debugging.
    /// </summary>
    public override byte[] AssetData
    {
        get { return BLChampionBehavior.TreeAssetData(0, this); }
    }

    /// <summary>
    /// Returns true if this tree is in a plugged state, can be set to unplug the tree.
    /// </summary>
    public override bool Plugged
    {
        set { this.m_Plugged = value; }
        get { return m_Plugged; }
    }

    /// <summary>
    /// Records which node is running so the debugger can show it; the update call is made only for
    /// trees that registered with the debugger.
    /// </summary>
    void SetActiveComponent(int id)
    {
        this.ActiveComponent = id;
        this.ActiveReferenceTree = null;
        if (this.ActiveReferenceTree != null && this.ActiveReferenceTree.ID == 0)
        {
            Behave.Debugger.Debugging.RegisterReferenceTree(this.ActiveReferenceTree);
        }
        if (this.m_DidRegisterDebug)
        {
            Behave.Debugger.Debugging.Update(this);
        }
    }

    /// <summary>
    /// Tick the tree, making it run its logic.
    /// </summary>
    /// <param name="agent">The IAgent that is Ticked this tree.</param>
    /// <param name="sender">The tree that this tree was ticked by, null if no initiating parent.</param>
    public override Behave.Runtime.BehaveResult Tick(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
    {
        // Marks the tick as active so that any Reset called during it is only recorded as a
        // request; it is carried out below, after Tick0 returns and the agent and data have been
        // cleared.
        this.TickActive = true;
        this.ActiveAgent = agent;
        this.ActiveData = data;
        this.LastTickTime = Behave.Runtime.Resources.Time;

        // Tick0 drives the whole tree and its result is returned unchanged, even when a deferred
        // reset follows.
        Behave.Runtime.BehaveResult result = this.Tick0(sender);

        this.ActiveData = null;
        this.ActiveAgent = null;

        this.TickActive = false;
        if (this.ResetRequest)
        {
            this.Reset(agent, sender, data);
        }
        return result;
    }

    /// <summary>
    /// Reset all active nodes and agents in the Tree, called upon its completion or force from another tree.
    /// </summary>
    /// <param name="agent">The IAgent that last ticked this tree.</param>
    /// <param name="sender">The tree that ordered this tree be reset.</param>
    public override void Reset(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
    {
        // Resetting in the middle of a tick would discard node state still in use, so the reset is
        // only flagged here and Tick runs it once the tick ends.
        if (this.TickActive)
        {
            this.ResetRequest = true;
            return;
        }
        this.ResetRequest = false;
        this.ActiveAgent = agent;
        this.ActiveData = data;
        // Reset0 walks only nodes whose rst flag is set and calls ResetAgent for each leaf found;
        // agent and data are set around it so those reset callbacks can reach them.
        this.Reset0(sender);
        this.ActiveData = null;
        this.ActiveAgent = null;

        // After a reset no action counts as last ticked or active, so the debugger shows the tree
        // as idle.
        this.LastTickedAction = (int)BLChampionBehavior.ActionType.Unknown;
        this.LastTicked = (int)BLChampionBehavior.ActionType.Unknown;
        this.LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
        this.ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
    }
    /// <summary>
    /// Tick an agent based upon its ID. Agents are the leaf nodes of the behavior tree.
    /// </summary>
    public override Behave.Runtime.BehaveResult TickAgent(int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
    {
        // Starts at Success so that, on an init tick with no init delegate, the Failure check
        // below passes and the tick step still runs.
        Behave.Runtime.BehaveResult s = Behave.Runtime.BehaveResult.Success;
        this.ActiveID = id;
        this.TickInit = init;
        this.ActiveStringParameter = stringParameter;
        this.ActiveFloatParameter = floatParameter;
        // actionName holds the action's enum name, used as the key for debugger overrides.
        string actionName;
        // Each action case runs in two steps: on an init tick the init delegate runs first, and a
        // Failure from it ends the case with Failure; otherwise the tick delegate, or the agent's
        // own Tick when none is set, gives the result. For example, with init true and AIFTurn
        // returning Running, ATFTurn still runs and its result is the one used.
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.Idle:
                if (init)
                {
                    if (AIFIdle != null)
                    {
                        s = AIFIdle(sender);
                    }
                    if (s == Behave.Runtime.BehaveResult.Failure) break;
                }
                if (ATFIdle != null)
                {
                    s = ATFIdle(sender);
                }
                    else
                {
                    // With no tick delegate the sender's active agent ticks itself; the sender
                    // sets ActiveAgent only while its Tick or Reset is running.
                    s = sender.ActiveAgent.Tick(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.InstallBomb:
                if (init)
                {
                    if (AIFInstallBomb != null)
                    {
                        s = AIFInstallBomb(sender);
                    }
                    if (s == Behave.Runtime.BehaveResult.Failure) break;
                }
                if (ATFInstallBomb != null)
                {
                    s = ATFInstallBomb(sender);
                }
                    else
                {
                    s = sender.ActiveAgent.Tick(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly:
                if (init)
                {
                    if (AIFIsEnemyChampExistNearly != null)
                    {
                        s = AIFIsEnemyChampExistNearly(sender);
                    }
                    if (s == Behave.Runtime.BehaveResult.Failure) break;
                }
                if (ATFIsEnemyChampExistNearly != null)
                {
                    s = ATFIsEnemyChampExistNearly(sender);
                }
                    else
                {
                    s = sender.ActiveAgent.Tick(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.Turn:
                if (init)
                {
                    if (AIFTurn != null)
                    {
                        s = AIFTurn(sender);
                    }
                    if (s == Behave.Runtime.BehaveResult.Failure) break;
                }
                if (ATFTurn != null)
                {
                    s = ATFTurn(sender);
                }
                    else
                {
                    s = sender.ActiveAgent.Tick(sender);
                }
                break;
            // An ID outside the supported actions logs an error and fails.
            default:
                Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
                s = Behave.Runtime.BehaveResult.Failure;
                break;
        }
        // The active ID and parameters are cleared after each call, so outside TickAgent no action
        // shows as active.
        this.ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        this.ActiveStringParameter = string.Empty;
        this.ActiveFloatParameter = 0f;
        // The debugger override is checked after the action has run, so the action's side effects
        // still happen but the tree sees the overridden result.
        if (BLChampionBehavior.IsAction(id))
        {
            actionName = ((BLChampionBehavior.ActionType) id).ToString();
            if (Behave.Debugger.Debugging.HasOverride(sender, actionName))
            {
                s = Behave.Debugger.Debugging.GetOverride(sender, actionName);
            }
        }
        return s;
    }
    /// <summary>
    /// Reset an agent by its ID, called on every agent upon tree completion.
    /// </summary>
    public override void ResetAgent(int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
    {
        this.ActiveID = id;
        this.ActiveStringParameter = stringParameter;
        this.ActiveFloatParameter = floatParameter;
        // There is no default case: an unknown ID resets nothing but still clears the active
        // fields below.
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.Idle:
                if (ARFIdle != null)
                {
                    ARFIdle(sender);
                }
                else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.InstallBomb:
                if (ARFInstallBomb != null)
                {
                    ARFInstallBomb(sender);
                }
                else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly:
                if (ARFIsEnemyChampExistNearly != null)
                {
                    ARFIsEnemyChampExistNearly(sender);
                }
                else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
            case (int)BLChampionBehavior.ActionType.Turn:
                if (ARFTurn != null)
                {
                    ARFTurn(sender);
                }
                else
                {
                    sender.ActiveAgent.Reset(sender);
                }
                break;
        }
        this.ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
        this.ActiveStringParameter = string.Empty;
        this.ActiveFloatParameter = 0f;
    }
    #region Initialization of Functions
    /// <summary>
    /// Stores the init delegate for an action ID and returns true; for an ID outside the four
    /// actions nothing is stored and false is returned. Passing null removes the delegate, so
    /// TickAgent skips the init step.
    /// </summary>
    public override bool SetInitForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.Idle:
                AIFIdle = forward;
                break;
            case (int)BLChampionBehavior.ActionType.InstallBomb:
                AIFInstallBomb = forward;
                break;
            case (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly:
                AIFIsEnemyChampExistNearly = forward;
                break;
            case (int)BLChampionBehavior.ActionType.Turn:
                AIFTurn = forward;
                break;
            default:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Same pattern for tick delegates; with null stored, ticks fall back to the agent's own Tick.
    /// </summary>
    public override bool SetTickForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.Idle:
                ATFIdle = forward;
                break;
            case (int)BLChampionBehavior.ActionType.InstallBomb:
                ATFInstallBomb = forward;
                break;
            case (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly:
                ATFIsEnemyChampExistNearly = forward;
                break;
            case (int)BLChampionBehavior.ActionType.Turn:
                ATFTurn = forward;
                break;
            default:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Same pattern for reset delegates; with null stored, resets fall back to the agent's own
    /// Reset.
    /// </summary>
    public override bool SetResetForward(int id, ResetForward forward)
    {
        switch (id)
        {
            case (int)BLChampionBehavior.ActionType.Idle:
                ARFIdle = forward;
                break;
            case (int)BLChampionBehavior.ActionType.InstallBomb:
                ARFInstallBomb = forward;
                break;
            case (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly:
                ARFIsEnemyChampExistNearly = forward;
                break;
            case (int)BLChampionBehavior.ActionType.Turn:
                ARFTurn = forward;
                break;
            default:
                return false;
        }
        return true;
    }


    /// <summary>
    /// Reset all function pointers set on this tree and all children, optional target for reference matching test.
    /// </summary>
    public override void ResetForwards(object target)
    {
        // Each of the twelve delegate fields is passed by reference so the runtime helper can
        // clear it in place, with target used for the matching test.
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.AIFIdle, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.ATFIdle, target);
        Behave.Runtime.Resources.ClearDelegate<ResetForward>(ref this.ARFIdle, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.AIFInstallBomb, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.ATFInstallBomb, target);
        Behave.Runtime.Resources.ClearDelegate<ResetForward>(ref this.ARFInstallBomb, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.AIFIsEnemyChampExistNearly, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.ATFIsEnemyChampExistNearly, target);
        Behave.Runtime.Resources.ClearDelegate<ResetForward>(ref this.ARFIsEnemyChampExistNearly, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.AIFTurn, target);
        Behave.Runtime.Resources.ClearDelegate<TickForward>(ref this.ATFTurn, target);
        Behave.Runtime.Resources.ClearDelegate<ResetForward>(ref this.ARFTurn, target);
    }
    /// <summary>
    /// Uses class reflection to reinitialize forward methods upon an agent.
    /// </summary>
    public override void ReflectForwards(object target)
    {
        // With no target nothing is reflected. Each action ID is paired with a method name made of
        // the action name plus "Action" and passed to the base overload.
        if (target == null) return;
        this.ReflectForwards(target, (int)BLChampionBehavior.ActionType.Idle, "IdleAction");
        this.ReflectForwards(target, (int)BLChampionBehavior.ActionType.InstallBomb, "InstallBombAction");
        this.ReflectForwards(target, (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly, "IsEnemyChampExistNearlyAction");
        this.ReflectForwards(target, (int)BLChampionBehavior.ActionType.Turn, "TurnAction");
    }
    #endregion
    #region Tree Logic
    
    /// <summary>
    /// Root node 0, a two-step sequence: IsEnemyChampExistNearly (node 1) must succeed before
    /// sequence node 3 is ticked in the same tick. Node 1 is ticked again on every tick, so the
    /// check repeats while node 3 is part-way through.
    /// </summary>
    Behave.Runtime.BehaveResult Tick0(Behave.Runtime.Tree sender)
    {
        this.rst0 = true;
        this.SetActiveComponent(0);
        // Debugger break: with the sender plugged, the hit unplugs it and returns Running, so the
        // tree stops at this node for the tick; with the sender already unplugged the node runs on
        // past the break. Every TickN uses this pattern.
        if (Behave.Debugger.Debugging.ShouldBreak(this, 0))
        {
            bool plug = sender.Plugged;
            sender.Plugged = false;
            if (plug) return Behave.Runtime.BehaveResult.Running;
        }
        switch (Tick1(sender))
        {
            // Reset0 also resets node 3, so a failed check makes an interrupted InstallBomb, Idle,
            // Turn sequence start again at InstallBomb.
            case Behave.Runtime.BehaveResult.Failure:
                this.Reset0(sender);
                return Behave.Runtime.BehaveResult.Failure;
            case Behave.Runtime.BehaveResult.Running:
                return Behave.Runtime.BehaveResult.Running;
            case Behave.Runtime.BehaveResult.Success:
            default:
                // Node 3's result, Running, Success or Failure, becomes the tree's result.
                return Tick3(sender);
        }
    }
    /// <summary>
    /// Resets the sequence before the check and clears rst0 last; a second call before the next
    /// tick does nothing.
    /// </summary>
    void Reset0(Behave.Runtime.Tree sender)
    {
        if (this.rst0 == false) return;
        Reset3(sender);
        Reset1(sender);
        this.rst0 = false;
    }
    /// <summary>
    /// Leaf node 1: ticks IsEnemyChampExistNearly through the sender's TickAgent, records it as
    /// last ticked and resets the leaf as soon as it finishes.
    /// </summary>
    Behave.Runtime.BehaveResult Tick1(Behave.Runtime.Tree sender)
    {
        this.rst1 = true;
        this.SetActiveComponent(1);
        if (Behave.Debugger.Debugging.ShouldBreak(this, 1))
        {
            bool plug = sender.Plugged;
            sender.Plugged = false;
            if (plug) return Behave.Runtime.BehaveResult.Running;
        }
        Behave.Runtime.BehaveResult agentResult = sender.TickAgent((int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly, this.init1, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly;
        // Running keeps init1 false, so the next tick does not run the init delegate again;
        // Success or Failure sets it true.
        this.init1 = !(agentResult == Behave.Runtime.BehaveResult.Running);
        switch (agentResult)
        {
            case Behave.Runtime.BehaveResult.Running:
                return Behave.Runtime.BehaveResult.Running;
            case Behave.Runtime.BehaveResult.Success:
                // Resetting on completion calls ResetAgent at once, so the action's reset delegate
                // runs after every finished run, not only when the whole tree resets.
                this.Reset1(sender);
                return Behave.Runtime.BehaveResult.Success;
            default:
                this.Reset1(sender);
                return Behave.Runtime.BehaveResult.Failure;
        }
    }
    /// <summary>
    /// Only a leaf that has run is reset; setting init1 makes its next tick an init tick.
    /// </summary>
    void Reset1(Behave.Runtime.Tree sender)
    {
        if (this.rst1 == false) return;
        this.init1 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.IsEnemyChampExistNearly, sender, string.Empty, 0f);
        this.rst1 = false;
    }
    /// <summary>
    /// Leaf node 2: InstallBomb, first child of sequence node 3, with the same init and reset
    /// handling as node 1.
    /// </summary>
    Behave.Runtime.BehaveResult Tick2(Behave.Runtime.Tree sender)
    {
        this.rst2 = true;
        this.SetActiveComponent(2);
        if (Behave.Debugger.Debugging.ShouldBreak(this, 2))
        {
            bool plug = sender.Plugged;
            sender.Plugged = false;
            if (plug) return Behave.Runtime.BehaveResult.Running;
        }
        Behave.Runtime.BehaveResult agentResult = sender.TickAgent((int)BLChampionBehavior.ActionType.InstallBomb, this.init2, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.InstallBomb;
        this.init2 = !(agentResult == Behave.Runtime.BehaveResult.Running);
        switch (agentResult)
        {
            case Behave.Runtime.BehaveResult.Running:
                return Behave.Runtime.BehaveResult.Running;
            case Behave.Runtime.BehaveResult.Success:
                this.Reset2(sender);
                return Behave.Runtime.BehaveResult.Success;
            default:
                this.Reset2(sender);
                return Behave.Runtime.BehaveResult.Failure;
        }
    }
    /// <summary>
    /// Returns the InstallBomb leaf to its init state and calls ResetAgent, only if it has run.
    /// </summary>
    void Reset2(Behave.Runtime.Tree sender)
    {
        if (this.rst2 == false) return;
        this.init2 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.InstallBomb, sender, string.Empty, 0f);
        this.rst2 = false;
    }
    /// <summary>
    /// Sequence node 3 ticks one child per call, chosen by idx3. A child's Success moves idx3 on
    /// and returns Running, so the next child waits for the next tree tick. Example: InstallBomb
    /// succeeds (idx3 0 to 1, Running), Idle succeeds (1 to 2, Running), Turn succeeds (2 to 3,
    /// reset to 0, Success). Any child Failure resets the sequence and fails.
    /// </summary>
    Behave.Runtime.BehaveResult Tick3(Behave.Runtime.Tree sender)
    {
        this.rst3 = true;
        this.SetActiveComponent(3);
        if (Behave.Debugger.Debugging.ShouldBreak(this, 3))
        {
            bool plug = sender.Plugged;
            sender.Plugged = false;
            if (plug) return Behave.Runtime.BehaveResult.Running;
        }
        Behave.Runtime.BehaveResult childResult;
        switch (this.idx3)
        {
            case 0:
                childResult = Tick2(sender);
                break;
            case 1:
                childResult = Tick5(sender);
                break;
            case 2:
                childResult = Tick4(sender);
                break;
            // An idx3 outside 0 to 2 counts as finished: the node resets and succeeds without
            // ticking a child.
            default:
                Reset3(sender);
                return Behave.Runtime.BehaveResult.Success;
        }
        switch (childResult)
        {
            case Behave.Runtime.BehaveResult.Running:
                return Behave.Runtime.BehaveResult.Running;
            case Behave.Runtime.BehaveResult.Success:
                this.idx3 ++;
                if (this.idx3 >= 3)
                {
                    Reset3(sender);
                    return Behave.Runtime.BehaveResult.Success;
                }
                return Behave.Runtime.BehaveResult.Running;
            default:
                Reset3(sender);
                return Behave.Runtime.BehaveResult.Failure;
        }
    }
    /// <summary>
    /// Sets idx3 back to 0 and resets each child that has run, in child order InstallBomb, Idle,
    /// Turn.
    /// </summary>
    void Reset3(Behave.Runtime.Tree sender)
    {
        if (this.rst3 == false) return;
        this.idx3 = 0;
        Reset2(sender);
        Reset5(sender);
        Reset4(sender);
        this.rst3 = false;
    }
    /// <summary>
    /// Leaf node 4: Turn, last child of the sequence, ticked when idx3 is 2.
    /// </summary>
    Behave.Runtime.BehaveResult Tick4(Behave.Runtime.Tree sender)
    {
        this.rst4 = true;
        this.SetActiveComponent(4);
        if (Behave.Debugger.Debugging.ShouldBreak(this, 4))
        {
            bool plug = sender.Plugged;
            sender.Plugged = false;
            if (plug) return Behave.Runtime.BehaveResult.Running;
        }
        Behave.Runtime.BehaveResult agentResult = sender.TickAgent((int)BLChampionBehavior.ActionType.Turn, this.init4, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.Turn;
        this.init4 = !(agentResult == Behave.Runtime.BehaveResult.Running);
        switch (agentResult)
        {
            case Behave.Runtime.BehaveResult.Running:
                return Behave.Runtime.BehaveResult.Running;
            case Behave.Runtime.BehaveResult.Success:
                this.Reset4(sender);
                return Behave.Runtime.BehaveResult.Success;
            default:
                this.Reset4(sender);
                return Behave.Runtime.BehaveResult.Failure;
        }
    }
    /// <summary>
    /// Returns the Turn leaf to its init state and calls ResetAgent, only if it has run.
    /// </summary>
    void Reset4(Behave.Runtime.Tree sender)
    {
        if (this.rst4 == false) return;
        this.init4 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.Turn, sender, string.Empty, 0f);
        this.rst4 = false;
    }
    /// <summary>
    /// Leaf node 5: Idle, the middle child of the sequence, ticked when idx3 is 1.
    /// </summary>
    Behave.Runtime.BehaveResult Tick5(Behave.Runtime.Tree sender)
    {
        this.rst5 = true;
        this.SetActiveComponent(5);
        if (Behave.Debugger.Debugging.ShouldBreak(this, 5))
        {
            bool plug = sender.Plugged;
            sender.Plugged = false;
            if (plug) return Behave.Runtime.BehaveResult.Running;
        }
        Behave.Runtime.BehaveResult agentResult = sender.TickAgent((int)BLChampionBehavior.ActionType.Idle, this.init5, sender, string.Empty, 0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.Idle;
        this.init5 = !(agentResult == Behave.Runtime.BehaveResult.Running);
        switch (agentResult)
        {
            case Behave.Runtime.BehaveResult.Running:
                return Behave.Runtime.BehaveResult.Running;
            case Behave.Runtime.BehaveResult.Success:
                this.Reset5(sender);
                return Behave.Runtime.BehaveResult.Success;
            default:
                this.Reset5(sender);
                return Behave.Runtime.BehaveResult.Failure;
        }
    }
    /// <summary>
    /// Returns the Idle leaf to its init state and calls ResetAgent, only if it has run.
    /// </summary>
    void Reset5(Behave.Runtime.Tree sender)
    {
        if (this.rst5 == false) return;
        this.init5 = true;
        sender.ResetAgent((int)BLChampionBehavior.ActionType.Idle, sender, string.Empty, 0f);
        this.rst5 = false;
    }
    #endregion
}

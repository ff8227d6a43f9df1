/*
 * Runs a fixed behavior tree of nine nodes for one agent, advancing it once per Tick call and
 * turning each leaf into a call to one of four agent actions. Tick stores the agent and data,
 * walks the nodes from Tick0 down, then clears them. Reset walks the Reset0 chain the same way,
 * and is deferred if it is asked for during a tick. Leaves go through TickAgent and ResetAgent,
 * which call delegates bound by the SetInitForward, SetTickForward and SetResetForward methods or
 * by ReflectForwards, and fall back to the agent itself when none is bound. The root runs
 * FindAllyFullFlower, then tracks the flower while IsOnAllyFullFlower fails, and otherwise
 * re-checks IsOnAllyFullFlower before GiveOrder.
 */
using Behave.Runtime;
using Actions = BLChampionBehavior.ActionType;
using Decorators = BLChampionBehavior.DecoratorType;

public class BTChampionBehaviorT2 : Behave.Runtime.Tree
{
	/// <summary>
	/// Backs Plugged. A debugger break in any node sets the sender's Plugged to false, and the next
	/// break check then lets the node run instead of pausing again.
	/// </summary>
	private bool m_Plugged = true;
	/// <summary>
	/// Set only by the full constructor, right after the debugger registration, so a tree built
	/// with the parameterless constructor never sends debugger updates.
	/// </summary>
	private bool m_DidRegisterDebug;
	/// <summary>
	/// Each action has up to three forwards. The AIF forward runs when an action starts, the ATF
	/// forward on every tick, and the ARF forward on reset. A null entry makes TickAgent or
	/// ResetAgent use the agent's own Tick or Reset instead.
	/// </summary>
	private Behave.Runtime.TickForward AIFFindAllyFullFlower;
	private Behave.Runtime.TickForward ATFFindAllyFullFlower;
	private Behave.Runtime.ResetForward ARFFindAllyFullFlower;
	private Behave.Runtime.TickForward AIFGiveOrder;
	private Behave.Runtime.TickForward ATFGiveOrder;
	private Behave.Runtime.ResetForward ARFGiveOrder;
	private Behave.Runtime.TickForward AIFIsOnAllyFullFlower;
	private Behave.Runtime.TickForward ATFIsOnAllyFullFlower;
	private Behave.Runtime.ResetForward ARFIsOnAllyFullFlower;
	private Behave.Runtime.TickForward AIFTrackAllyFullFlower;
	private Behave.Runtime.TickForward ATFTrackAllyFullFlower;
	private Behave.Runtime.ResetForward ARFTrackAllyFullFlower;
	/// <summary>
	/// Creates a new CommandSubTree behavior tree with the provided agent.
	/// </summary>
	/// <param name="agent">The agent that will be participating in the tree.</param>
	/// <param name="reflectAgent">If true, will attempt to bind forwards from methods in the agent.</param>
	internal BTChampionBehaviorT2(Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection, bool reflectAgent)
	{
		Behave.Runtime.Core.Init();
		ActiveCollection = collection;
		// Starts idle: no context, no last-ticked action or decorator, no active node, and not
		// inside a tick.
		ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
		LastTickedAction = LastTicked = ActiveID = (int)Actions.Unknown;
		LastTickedDecorator = (int)Decorators.Unknown;
		ActiveComponent = -1;
		TickInit = TickActive = false;
		Behave.Debugger.Debugging.Register(this, agent);
		m_DidRegisterDebug = true;
		
		 Init(agent);
		 
		// With reflectAgent, forwards are bound from methods on the agent by name; see
		// ReflectForwards.
		if (reflectAgent) 
			ReflectForwards(agent);
	}
	
	/// <summary>
	/// Overload that always reflects forwards from the agent.
	/// </summary>
	internal BTChampionBehaviorT2(Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection) : this(agent, collection, true)
	{
	}
	
	/// <summary>
	/// Leaves the tree unregistered with the debugger, with no collection or forwards bound.
	/// </summary>
	internal BTChampionBehaviorT2()
	{
		Behave.Runtime.Core.Init();
	}
	
	/// <summary>
	/// The four action IDs this tree handles. TickAgent and the SetXForward methods act only on
	/// these.
	/// </summary>
	private static int[] sa = new int[] { (int)Actions.FindAllyFullFlower, (int)Actions.GiveOrder, (int)Actions.IsOnAllyFullFlower, (int)Actions.TrackAllyFullFlower };
	public override System.Type LibraryActions { get { return typeof(Actions); } }
	public override int[] SupportedActions { get { return sa; } }
	public override float Frequency { get { return 1.000000f; } }
	public override string Name { get { return "CommandSubTree"; } }
	public override string ToString() { return Name; }
	public override int DataSize { get { return 71; } }
	/// <summary>
	/// Removes the tree from the debugger when it is collected, pairing with the registration in
	/// the full constructor.
	/// </summary>
	~BTChampionBehaviorT2()
	{
		Behave.Debugger.Debugging.Unregister(this);
	}
	public override bool DebugAvailable { get { return true; } }
	public override byte[] AssetData { get { return BLChampionBehavior.TreeAssetData(2, this); } }
	public override bool Plugged { get { return m_Plugged; } set { m_Plugged = value; } }
	
	

	
	/// <summary>
	/// Records which node is about to run, so a debugger update shows that node. Every TickN calls
	/// this first.
	/// </summary>
	private void SetActiveComponent(int id) {
		ActiveComponent = id;
		
			ActiveReferenceTree = null;
		
		
		if (ActiveReferenceTree != null && ActiveReferenceTree.ID == 0)
			Behave.Debugger.Debugging.RegisterReferenceTree(ActiveReferenceTree);
		
		// Only a tree registered by the full constructor pushes updates to the debugger.
		if (m_DidRegisterDebug) Behave.Debugger.Debugging.Update(this);
	}

	/// <summary>
	/// Agent and data are visible through ActiveAgent and ActiveData only for one walk from the
	/// root. TickActive marks that walk, so a Reset arriving during it is deferred.
	/// </summary>
	public override Behave.Runtime.BehaveResult Tick(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		TickActive = true;
		ActiveAgent = agent;
		ActiveData = data;
		LastTickTime = Behave.Runtime.Resources.Time;
		BehaveResult result = Tick0(sender);
		ActiveData = null;
		ActiveAgent = null;
		TickActive = false;
		// A reset requested during the walk runs here, after TickActive is cleared, so it is
		// carried out instead of being deferred again.
		if (ResetRequest) Reset(agent, sender, data);
		return result;
	}

	public override void Reset(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data) 
	{
		// Resetting while nodes are mid-tick would rewind their indices under them, so the request
		// is stored and Tick replays it when it finishes.
		if (TickActive)
		{
			ResetRequest = true;
			return;
		}
		
		ResetRequest = false;
		ActiveAgent = agent;
		ActiveData = data;
		// Reset0 reaches only nodes whose rst flag is set, so actions not ticked since the last
		// reset are not reset.
		Reset0(sender);
		ActiveData = null;
		ActiveAgent = null;
		LastTickedAction = LastTicked = (int)Actions.Unknown;
		LastTickedDecorator = (int)Decorators.Unknown;
		ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
	}

	/// <summary>
	/// Dispatches one action tick. result starts as Success, so the tick forward still runs on a
	/// non-init tick or when no init forward is bound.
	/// </summary>
	public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
	{
		BehaveResult result = BehaveResult.Success;
		ActiveID = id;
		TickInit = init;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch(id)
		{
		// Same pattern in every case. On init, call the init forward and stop if it fails. Then
		// call the tick forward, or the agent's own Tick when none is bound.
		case (int)Actions.IsOnAllyFullFlower: if (init && AIFIsOnAllyFullFlower != null) { result = AIFIsOnAllyFullFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFIsOnAllyFullFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIsOnAllyFullFlower(sender); break;
		case (int)Actions.GiveOrder: if (init && AIFGiveOrder != null) { result = AIFGiveOrder(sender); } if (result == BehaveResult.Failure) break; if (ATFGiveOrder == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFGiveOrder(sender); break;
		case (int)Actions.TrackAllyFullFlower: if (init && AIFTrackAllyFullFlower != null) { result = AIFTrackAllyFullFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFTrackAllyFullFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFTrackAllyFullFlower(sender); break;
		case (int)Actions.FindAllyFullFlower: if (init && AIFFindAllyFullFlower != null) { result = AIFFindAllyFullFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFFindAllyFullFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFFindAllyFullFlower(sender); break;
		
		// Unknown IDs are logged and count as Failure.
		default:
			Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
			result = Behave.Runtime.BehaveResult.Failure;
		break;
		}
		// Active fields hold values only while an action is being dispatched.
		ActiveID = (int)Actions.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0.000000f;
		// For action IDs the debugger may replace the result by action name, after the real
		// forward has already run.
		if (BLChampionBehavior.IsAction(id)) {
			string actionName = ((BLChampionBehavior.ActionType)id).ToString();
			if (Behave.Debugger.Debugging.HasOverride(sender,actionName))
				result = Behave.Debugger.Debugging.GetOverride(sender, actionName);
		}
		return result;
	}

	/// <summary>
	/// Mirrors TickAgent for resets: it calls the bound reset forward or else the agent's Reset.
	/// Unknown IDs are ignored without logging.
	/// </summary>
	public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
	{
		ActiveID = id;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch(id)
		{
		case (int)Actions.IsOnAllyFullFlower: if (ARFIsOnAllyFullFlower != null) { ARFIsOnAllyFullFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.GiveOrder: if (ARFGiveOrder != null) { ARFGiveOrder(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.TrackAllyFullFlower: if (ARFTrackAllyFullFlower != null) { ARFTrackAllyFullFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.FindAllyFullFlower: if (ARFFindAllyFullFlower != null) { ARFFindAllyFullFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		
		default:
		break;
		}
		ActiveID = (int)Actions.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0.000000f;
	}

		/// <summary>
		/// Stores the given init forward for one of the four actions, replacing any earlier one;
		/// passing null clears it. Returns false for any other ID and changes nothing.
		/// </summary>
		public override bool SetInitForward(int id, Behave.Runtime.TickForward forward) 
		{
			switch(id)
			{
			case (int)Actions.IsOnAllyFullFlower: AIFIsOnAllyFullFlower = forward; break;
			case (int)Actions.GiveOrder: AIFGiveOrder = forward; break;
			case (int)Actions.TrackAllyFullFlower: AIFTrackAllyFullFlower = forward; break;
			case (int)Actions.FindAllyFullFlower: AIFFindAllyFullFlower = forward; break;
			
			default:
				return false;
			}
			return true;
		}

	
		public override bool SetTickForward(int id, Behave.Runtime.TickForward forward) 
		{
			switch(id)
			{
			case (int)Actions.IsOnAllyFullFlower: ATFIsOnAllyFullFlower = forward; break;
			case (int)Actions.GiveOrder: ATFGiveOrder = forward; break;
			case (int)Actions.TrackAllyFullFlower: ATFTrackAllyFullFlower = forward; break;
			case (int)Actions.FindAllyFullFlower: ATFFindAllyFullFlower = forward; break;
			
			default:
				return false;
			}
			return true;
		}

		public override bool SetResetForward(int id, Behave.Runtime.ResetForward forward) 
		{
			switch(id)
			{
			case (int)Actions.IsOnAllyFullFlower: ARFIsOnAllyFullFlower = forward; break;
			case (int)Actions.GiveOrder: ARFGiveOrder = forward; break;
			case (int)Actions.TrackAllyFullFlower: ARFTrackAllyFullFlower = forward; break;
			case (int)Actions.FindAllyFullFlower: ARFFindAllyFullFlower = forward; break;
			
			default:
				return false;
			}
			return true;
		}

		/// <summary>
		/// Hands each of the twelve forward fields to Resources.ClearDelegate together with target.
		/// </summary>
		public override void ResetForwards(object target)
		{
			Resources.ClearDelegate(ref AIFIsOnAllyFullFlower, target);
			Resources.ClearDelegate(ref ATFIsOnAllyFullFlower, target);
			Resources.ClearDelegate(ref ARFIsOnAllyFullFlower, target);
			Resources.ClearDelegate(ref AIFGiveOrder, target);
			Resources.ClearDelegate(ref ATFGiveOrder, target);
			Resources.ClearDelegate(ref ARFGiveOrder, target);
			Resources.ClearDelegate(ref AIFTrackAllyFullFlower, target);
			Resources.ClearDelegate(ref ATFTrackAllyFullFlower, target);
			Resources.ClearDelegate(ref ARFTrackAllyFullFlower, target);
			Resources.ClearDelegate(ref AIFFindAllyFullFlower, target);
			Resources.ClearDelegate(ref ATFFindAllyFullFlower, target);
			Resources.ClearDelegate(ref ARFFindAllyFullFlower, target);
		}

		/// <summary>
		/// Asks the base ReflectForwards to bind forwards from target for each action, using the
		/// action name followed by Action. A null target binds nothing.
		/// </summary>
		public override void ReflectForwards(object target) 
		{
			if (target == null) return;
			ReflectForwards(target, (int)Actions.IsOnAllyFullFlower, "IsOnAllyFullFlowerAction");
			ReflectForwards(target, (int)Actions.GiveOrder, "GiveOrderAction");
			ReflectForwards(target, (int)Actions.TrackAllyFullFlower, "TrackAllyFullFlowerAction");
			ReflectForwards(target, (int)Actions.FindAllyFullFlower, "FindAllyFullFlowerAction");
		}

// Node 0
private bool rst0 = false;
	private int idx0 = 0;
/// <summary>
/// Node 0 is a sequence over node 1 and then node 2, and idx0 keeps the current child between
/// ticks. Example: on the first tick node 1 succeeds and idx0 becomes 1. Because the child that
/// just finished was the first, Tick0 recurses and ticks node 2 in the same call. When node 2 later
/// succeeds, idx0 reaches 2, so the node resets and reports Success.
/// </summary>
private BehaveResult Tick0(Behave.Runtime.Tree sender) {
	// The rst flag marks the node as touched, so its Reset method has state to clear.
	rst0 = true;
	SetActiveComponent(0);
	// On a debugger break the sender is unplugged. If it was plugged, this tick returns Running
	// without running the node; on the next tick the sender is already unplugged, so the node
	// runs.
	if (Behave.Debugger.Debugging.ShouldBreak(this,0))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = BehaveResult.Success;
	switch(idx0) {
	case 0:
		result = Tick1(sender);
		break;
	case 1:
		result = Tick2(sender);
		break;
	default:
		Reset0(sender);
		return BehaveResult.Success;
	}
	switch(result) {
	case BehaveResult.Success:
		if (++idx0 >= 2) {
			Reset0(sender);
			return BehaveResult.Success;
		}
		if ((idx0-1) == 0) return Tick0(sender);
		return BehaveResult.Running;
	// Any failure ends the sequence and rewinds it to its first child.
	case BehaveResult.Failure:
		Reset0(sender);
		return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

/// <summary>
/// Resets both children whichever one was current; each child's rst flag decides whether it does
/// anything.
/// </summary>
private void Reset0(Behave.Runtime.Tree sender) {
	if(!rst0) return;
	idx0 = 0;	
	Reset1(sender);
	Reset2(sender);
	rst0 = false;
}

// Node 1
private bool rst1 = false;
	private bool init1 = true;
/// <summary>
/// Leaf for FindAllyFullFlower. init1 is true on the first tick of a run, so the init forward fires
/// once and not again while the action keeps returning Running.
/// </summary>
private BehaveResult Tick1(Behave.Runtime.Tree sender) {
	rst1 = true;
	SetActiveComponent(1);
	if (Behave.Debugger.Debugging.ShouldBreak(this,1))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = sender.TickAgent((int)Actions.FindAllyFullFlower, init1, sender, string.Empty, 0.000000f);
	// The action is recorded as last ticked on the sender even when it is still Running.
	sender.LastTickedAction = sender.LastTicked = (int)Actions.FindAllyFullFlower;
	init1 = (result != BehaveResult.Running);
	switch(result) {
	case BehaveResult.Success:
		// A finished action is reset at once, which calls its reset forward and sets init1 back to
		// true for the next run.
		Reset1(sender);
		return BehaveResult.Success;
	case BehaveResult.Failure:
		Reset1(sender);
		return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

private void Reset1(Behave.Runtime.Tree sender) {
	if(!rst1) return;
	init1 = true;
	sender.ResetAgent((int)Actions.FindAllyFullFlower, sender, string.Empty, 0.000000f);
	rst1 = false;
}

// Node 2
private bool rst2 = false;
	private int idx2 = 0;
/// <summary>
/// Node 2 is a selector: it tries node 3, moves to node 6 if that fails, and succeeds as soon as
/// either child succeeds. Unlike node 0, it does not tick the next child in the same call. After
/// node 3 fails, idx2 becomes 1 and this tick returns Running, so node 6 first runs on the
/// following tick.
/// </summary>
private BehaveResult Tick2(Behave.Runtime.Tree sender) {
	rst2 = true;
	SetActiveComponent(2);
	if (Behave.Debugger.Debugging.ShouldBreak(this,2))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = BehaveResult.Success;
	switch(idx2) {
	case 0:
		result = Tick3(sender);
		break;
	case 1:
		result = Tick6(sender);
		break;
	default:
		Reset2(sender);
		return BehaveResult.Failure;
	}
	switch(result) {
	case BehaveResult.Failure:
		// Both children have failed, so the selector fails and rewinds.
		if (++idx2 >= 2) {
			Reset2(sender);
			return BehaveResult.Failure;
		}
		break;
	case BehaveResult.Success:
		Reset2(sender);
		return BehaveResult.Success;
	}
	return BehaveResult.Running;
}

private void Reset2(Behave.Runtime.Tree sender) {
	if(!rst2) return;
	idx2 = 0;	
	Reset3(sender);
	Reset6(sender);
	rst2 = false;
}

// Node 3
private bool rst3 = false;
/// <summary>
/// Node 3 runs node 5 and then node 4 without keeping an index. Node 5 is therefore checked again
/// on every tick, even while node 4 is Running. If node 5 fails or is Running, that result is
/// returned; once it succeeds, node 4's result is returned.
/// </summary>
private BehaveResult Tick3(Behave.Runtime.Tree sender) {
	rst3 = true;
	SetActiveComponent(3);
	if (Behave.Debugger.Debugging.ShouldBreak(this,3))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	switch(Tick5(sender)) {
	case BehaveResult.Failure:
		Reset3(sender);
		return BehaveResult.Failure;
	case BehaveResult.Running:
		return BehaveResult.Running;
	default:
		return Tick4(sender);
	}
}

private void Reset3(Behave.Runtime.Tree sender) {
	if(!rst3) return;
	Reset4(sender);
	Reset5(sender);
	rst3 = false;
}

// Node 4
private bool rst4 = false;
	private bool init4 = true;
/// <summary>
/// Same leaf pattern as node 1, for TrackAllyFullFlower.
/// </summary>
private BehaveResult Tick4(Behave.Runtime.Tree sender) {
	rst4 = true;
	SetActiveComponent(4);
	if (Behave.Debugger.Debugging.ShouldBreak(this,4))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = sender.TickAgent((int)Actions.TrackAllyFullFlower, init4, sender, string.Empty, 0.000000f);
	sender.LastTickedAction = sender.LastTicked = (int)Actions.TrackAllyFullFlower;
	init4 = (result != BehaveResult.Running);
	switch(result) {
	case BehaveResult.Success:
		Reset4(sender);
		return BehaveResult.Success;
	case BehaveResult.Failure:
		Reset4(sender);
		return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

private void Reset4(Behave.Runtime.Tree sender) {
	if(!rst4) return;
	init4 = true;
	sender.ResetAgent((int)Actions.TrackAllyFullFlower, sender, string.Empty, 0.000000f);
	rst4 = false;
}

// Node 5
private bool rst5 = false;
	private bool init5 = true;
/// <summary>
/// Same leaf pattern, but with the result inverted. IsOnAllyFullFlower succeeding makes this node
/// fail, and failing makes it succeed, so node 3 goes on to tracking only while the agent is not on
/// the flower. Running passes through unchanged.
/// </summary>
private BehaveResult Tick5(Behave.Runtime.Tree sender) {
	rst5 = true;
	SetActiveComponent(5);
	if (Behave.Debugger.Debugging.ShouldBreak(this,5))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = sender.TickAgent((int)Actions.IsOnAllyFullFlower, init5, sender, string.Empty, 0.000000f);
	sender.LastTickedAction = sender.LastTicked = (int)Actions.IsOnAllyFullFlower;
	init5 = (result != BehaveResult.Running);
	switch(result) {
	case BehaveResult.Success:
		Reset5(sender);
		return BehaveResult.Failure;
	case BehaveResult.Failure:
		Reset5(sender);
		return BehaveResult.Success;
	}
	return BehaveResult.Running;
}

private void Reset5(Behave.Runtime.Tree sender) {
	if(!rst5) return;
	init5 = true;
	sender.ResetAgent((int)Actions.IsOnAllyFullFlower, sender, string.Empty, 0.000000f);
	rst5 = false;
}

// Node 6
private bool rst6 = false;
/// <summary>
/// Same shape as node 3. Node 8 re-checks IsOnAllyFullFlower on each tick, without inversion,
/// before node 7, so GiveOrder is ticked only while that check succeeds.
/// </summary>
private BehaveResult Tick6(Behave.Runtime.Tree sender) {
	rst6 = true;
	SetActiveComponent(6);
	if (Behave.Debugger.Debugging.ShouldBreak(this,6))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	switch(Tick8(sender)) {
	case BehaveResult.Failure:
		Reset6(sender);
		return BehaveResult.Failure;
	case BehaveResult.Running:
		return BehaveResult.Running;
	default:
		return Tick7(sender);
	}
}

private void Reset6(Behave.Runtime.Tree sender) {
	if(!rst6) return;
	Reset7(sender);
	Reset8(sender);
	rst6 = false;
}

// Node 7
private bool rst7 = false;
	private bool init7 = true;
/// <summary>
/// GiveOrder leaf. Like the other leaves, it resets itself on Success or Failure, so the next run
/// calls the init forward again.
/// </summary>
private BehaveResult Tick7(Behave.Runtime.Tree sender) {
	rst7 = true;
	SetActiveComponent(7);
	if (Behave.Debugger.Debugging.ShouldBreak(this,7))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = sender.TickAgent((int)Actions.GiveOrder, init7, sender, string.Empty, 0.000000f);
	sender.LastTickedAction = sender.LastTicked = (int)Actions.GiveOrder;
	init7 = (result != BehaveResult.Running);
	switch(result) {
	case BehaveResult.Success:
		Reset7(sender);
		return BehaveResult.Success;
	case BehaveResult.Failure:
		Reset7(sender);
		return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

private void Reset7(Behave.Runtime.Tree sender) {
	if(!rst7) return;
	init7 = true;
	sender.ResetAgent((int)Actions.GiveOrder, sender, string.Empty, 0.000000f);
	rst7 = false;
}

// Node 8
private bool rst8 = false;
	private bool init8 = true;
/// <summary>
/// Second leaf for IsOnAllyFullFlower, with its own init8 and rst8 separate from node 5. Both nodes
/// pass the same action ID, so they call the same forwards.
/// </summary>
private BehaveResult Tick8(Behave.Runtime.Tree sender) {
	rst8 = true;
	SetActiveComponent(8);
	if (Behave.Debugger.Debugging.ShouldBreak(this,8))
	{
		bool previouslyPlugged = sender.Plugged;
		sender.Plugged = false;
		if (previouslyPlugged) return BehaveResult.Running;
	}
	BehaveResult result = sender.TickAgent((int)Actions.IsOnAllyFullFlower, init8, sender, string.Empty, 0.000000f);
	sender.LastTickedAction = sender.LastTicked = (int)Actions.IsOnAllyFullFlower;
	init8 = (result != BehaveResult.Running);
	switch(result) {
	case BehaveResult.Success:
		Reset8(sender);
		return BehaveResult.Success;
	case BehaveResult.Failure:
		Reset8(sender);
		return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

/// <summary>
/// Resetting this node calls the same IsOnAllyFullFlower reset forward that node 5's reset uses.
/// </summary>
private void Reset8(Behave.Runtime.Tree sender) {
	if(!rst8) return;
	init8 = true;
	sender.ResetAgent((int)Actions.IsOnAllyFullFlower, sender, string.Empty, 0.000000f);
	rst8 = false;
}

}

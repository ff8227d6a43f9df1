/*
 * Runs the champion's root tree on the Behave runtime. Tick stores the agent and data, runs the
 * selector in Tick0, clears them, then performs any reset asked for in the meantime; Reset walks
 * the same nodes through Reset0. Each node sets a flag when it is ticked and clears it when it is
 * reset, so a reset touches only the nodes entered since the last one. Actions reached through the
 * reference trees come back through TickAgent and ResetAgent. Those use three delegate slots per
 * action, filled through the Set*Forward methods or by name through ReflectForwards, and fall back
 * to the agent itself when a slot is null.
 */
using Behave.Runtime;
using Actions = BLChampionBehavior.ActionType;
using Decorators = BLChampionBehavior.DecoratorType;

/// <summary>
/// Champion behaviour: a selector over the reference trees EvasionTree (T4), AttackTree (T0),
/// CommandTree (T3, which refers to CommandSubTree T2) and ExpansionTree (T5), in that order. Evasion
/// and attack fail at once with no bomb or enemy champion near, command fails with no order to
/// give, and expansion is the default work. The reference trees tick their actions through this
/// tree, so its TickAgent dispatches all nineteen actions of the library.
/// </summary>
public class BTChampionBehaviorT1 : Behave.Runtime.Tree
{
	/// <summary>
	/// Read and written through Plugged. A node that hits a debugger break sets the sender's
	/// Plugged to false and returns Running. While it stays false, ShouldBreak no longer stops any
	/// node of that sender.
	/// </summary>
	private bool m_Plugged = true;
	/// <summary>
	/// True only after the full constructor has registered the tree with the debugger.
	/// SetActiveComponent sends debugger updates only then, so instances made by the parameterless
	/// constructor never send them.
	/// </summary>
	private bool m_DidRegisterDebug;
	/// <summary>
	/// For each action there are three slots. AIF is the init forward, run when TickAgent is called
	/// with init true; ATF is the tick forward; ARF is the reset forward. A null ATF or ARF makes
	/// TickAgent or ResetAgent call the agent's own Tick or Reset instead.
	/// </summary>
	private TickForward AIFCheckAllyFullFlowerCount, ATFCheckAllyFullFlowerCount; private ResetForward ARFCheckAllyFullFlowerCount;
	private TickForward AIFCheckEnegyPackCount, ATFCheckEnegyPackCount; private ResetForward ARFCheckEnegyPackCount;
	private TickForward AIFCheckOrderType, ATFCheckOrderType; private ResetForward ARFCheckOrderType;
	private TickForward AIFFindAllyFlower, ATFFindAllyFlower; private ResetForward ARFFindAllyFlower;
	private TickForward AIFFindAllyFullFlower, ATFFindAllyFullFlower; private ResetForward ARFFindAllyFullFlower;
	private TickForward AIFFindEnegyPackRed, ATFFindEnegyPackRed; private ResetForward ARFFindEnegyPackRed;
	private TickForward AIFGiveOrder, ATFGiveOrder; private ResetForward ARFGiveOrder;
	private TickForward AIFIdle, ATFIdle; private ResetForward ARFIdle;
	private TickForward AIFInstallBomb, ATFInstallBomb; private ResetForward ARFInstallBomb;
	private TickForward AIFIsBombExistNearly, ATFIsBombExistNearly; private ResetForward ARFIsBombExistNearly;
	private TickForward AIFIsEnegyPackHave, ATFIsEnegyPackHave; private ResetForward ARFIsEnegyPackHave;
	private TickForward AIFIsEnemyChampExistNearly, ATFIsEnemyChampExistNearly; private ResetForward ARFIsEnemyChampExistNearly;
	private TickForward AIFIsOnAllyFlower, ATFIsOnAllyFlower; private ResetForward ARFIsOnAllyFlower;
	private TickForward AIFIsOnAllyFullFlower, ATFIsOnAllyFullFlower; private ResetForward ARFIsOnAllyFullFlower;
	private TickForward AIFRaiseAllyFlower, ATFRaiseAllyFlower; private ResetForward ARFRaiseAllyFlower;
	private TickForward AIFTrackAllyFlower, ATFTrackAllyFlower; private ResetForward ARFTrackAllyFlower;
	private TickForward AIFTrackAllyFullFlower, ATFTrackAllyFullFlower; private ResetForward ARFTrackAllyFullFlower;
	private TickForward AIFTrackEnegyPackRed, ATFTrackEnegyPackRed; private ResetForward ARFTrackEnegyPackRed;
	private TickForward AIFTurn, ATFTurn; private ResetForward ARFTurn;
	/// <summary>
	/// The four child trees are created with this instance and belong to it. SetActiveComponent
	/// maps component IDs 1 to 4 onto ref1 to ref4, so this order must match the selector's nodes 1
	/// to 4.
	/// </summary>
	private BTChampionBehaviorT4 ref1 = new BTChampionBehaviorT4();
	private BTChampionBehaviorT0 ref2 = new BTChampionBehaviorT0();
	private BTChampionBehaviorT3 ref3 = new BTChampionBehaviorT3();
	private BTChampionBehaviorT5 ref4 = new BTChampionBehaviorT5();

	/// <summary>
	/// Every bookkeeping ID starts as Unknown and the tree is registered with the debugger before
	/// Init(agent). ReflectForwards runs last, and only when reflectAgent is true, with the agent
	/// object as its target.
	/// </summary>
	internal BTChampionBehaviorT1(IAgent agent, ICollection collection, bool reflectAgent)
	{
		Core.Init();
		ActiveCollection = collection;
		ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
		LastTickedAction = LastTicked = ActiveID = (int)Actions.Unknown;
		LastTickedDecorator = (int)Decorators.Unknown;
		ActiveComponent = -1;
		TickInit = TickActive = false;
		Behave.Debugger.Debugging.Register(this, agent);
		m_DidRegisterDebug = true;
		Init(agent);
		if (reflectAgent)
			ReflectForwards(agent);
	}

	/// <summary>
	/// Same as the three-argument constructor with reflectAgent true, so forwards are always looked
	/// up on the agent.
	/// </summary>
	internal BTChampionBehaviorT1(IAgent agent, ICollection collection) : this(agent, collection, true)
	{
	}

	/// <summary>
	/// Runs only Core.Init. No collection, agent, bookkeeping or forwards are set and nothing is
	/// registered with the debugger, yet the finalizer still calls Unregister for this instance.
	/// </summary>
	internal BTChampionBehaviorT1()
	{
		Core.Init();
	}

	/// <summary>
	/// The nineteen IDs returned by SupportedActions. A new action needs an entry here and a case
	/// in TickAgent, ResetAgent and each Set*Forward method, or TickAgent logs it as an invalid ID
	/// and fails.
	/// </summary>
	private static int[] sa = new int[] {
		(int)Actions.CheckAllyFullFlowerCount,
		(int)Actions.CheckEnegyPackCount,
		(int)Actions.CheckOrderType,
		(int)Actions.FindAllyFlower,
		(int)Actions.FindAllyFullFlower,
		(int)Actions.FindEnegyPackRed,
		(int)Actions.GiveOrder,
		(int)Actions.Idle,
		(int)Actions.InstallBomb,
		(int)Actions.IsBombExistNearly,
		(int)Actions.IsEnegyPackHave,
		(int)Actions.IsEnemyChampExistNearly,
		(int)Actions.IsOnAllyFlower,
		(int)Actions.IsOnAllyFullFlower,
		(int)Actions.RaiseAllyFlower,
		(int)Actions.TrackAllyFlower,
		(int)Actions.TrackAllyFullFlower,
		(int)Actions.TrackEnegyPackRed,
		(int)Actions.Turn,
	};
	public override System.Type LibraryActions { get { return typeof(Actions); } }
	public override int[] SupportedActions { get { return sa; } }
	public override float Frequency { get { return 1.000000f; } }
	public override string Name { get { return "ChampionBehaviorTree"; } }
	public override string ToString() { return Name; }
	public override int DataSize { get { return 40; } }
	/// <summary>
	/// Runs for every instance, whether or not it was registered.
	/// </summary>
	~BTChampionBehaviorT1()
	{
		Behave.Debugger.Debugging.Unregister(this);
	}
	public override bool DebugAvailable { get { return true; } }
	public override byte[] AssetData { get { return BLChampionBehavior.TreeAssetData(1, this); } }
	public override bool Plugged { get { return m_Plugged; } set { m_Plugged = value; } }

	/// <summary>
	/// IDs 1 to 4 select the matching reference tree; 0 (the root selector) and any other value
	/// clear ActiveReferenceTree. Every TickN calls this on entry, so after a tick it names the
	/// last node entered. For example, if evasion and attack fail and command is running, it ends
	/// at 3 with ref3 active.
	/// </summary>
	private void SetActiveComponent(int id) {
		ActiveComponent = id;
		switch (id) {
		case 1: ActiveReferenceTree = ref1; break;
		case 2: ActiveReferenceTree = ref2; break;
		case 3: ActiveReferenceTree = ref3; break;
		case 4: ActiveReferenceTree = ref4; break;
		default: ActiveReferenceTree = null; break;
		}
		// A reference tree whose ID is 0 is registered with the debugger each time it becomes
		// active here.
		if (ActiveReferenceTree != null && ActiveReferenceTree.ID == 0)
			Behave.Debugger.Debugging.RegisterReferenceTree(ActiveReferenceTree);
		if (m_DidRegisterDebug) Behave.Debugger.Debugging.Update(this);
	}

	public override BehaveResult Tick(IAgent agent, Tree sender, object data)
	{
		// TickActive is set before Tick0 so that a Reset arriving during the tick is only recorded
		// as a request.
		TickActive = true;
		// The nodes read agent and data from sender, not from these fields. The two are the same
		// only when the caller passes this tree as sender.
		ActiveAgent = agent;
		ActiveData = data;
		LastTickTime = Resources.Time;
		BehaveResult result = Tick0(sender);
		// Cleared after the tick so the tree keeps no reference to the agent or data between
		// ticks.
		ActiveData = null;
		ActiveAgent = null;
		TickActive = false;
		// A reset asked for during the tick (from a handler) runs now that the tick is over.
		if (ResetRequest) Reset(agent, sender, data);
		return result;
	}

	/// <summary>
	/// While a tick is running, the reset is only requested, and Tick performs it at the end.
	/// Otherwise the request flag is cleared and Reset0 runs; Reset0 does nothing if the root was
	/// not ticked since the last reset.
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
		// The bookkeeping goes back to Unknown even when Reset0 found nothing to reset.
		LastTickedAction = LastTicked = (int)Actions.Unknown;
		LastTickedDecorator = (int)Decorators.Unknown;
		ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
	}

	/// <summary>
	/// With init true, the init forward runs first, and a Failure from it ends the call with
	/// Failure and skips the tick step. A null init forward leaves the result at Success and goes
	/// on. The tick step then uses the tick forward or, when that slot is null, the agent's own
	/// Tick. Example: init true, AIFTurn returning Running and ATFTurn null gives the agent's Tick
	/// result, not Running.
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
		case (int)Actions.CheckAllyFullFlowerCount: if (init && AIFCheckAllyFullFlowerCount != null) { result = AIFCheckAllyFullFlowerCount(sender); } if (result == BehaveResult.Failure) break; if (ATFCheckAllyFullFlowerCount == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFCheckAllyFullFlowerCount(sender); break;
		case (int)Actions.CheckEnegyPackCount: if (init && AIFCheckEnegyPackCount != null) { result = AIFCheckEnegyPackCount(sender); } if (result == BehaveResult.Failure) break; if (ATFCheckEnegyPackCount == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFCheckEnegyPackCount(sender); break;
		case (int)Actions.CheckOrderType: if (init && AIFCheckOrderType != null) { result = AIFCheckOrderType(sender); } if (result == BehaveResult.Failure) break; if (ATFCheckOrderType == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFCheckOrderType(sender); break;
		case (int)Actions.FindAllyFlower: if (init && AIFFindAllyFlower != null) { result = AIFFindAllyFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFFindAllyFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFFindAllyFlower(sender); break;
		case (int)Actions.FindAllyFullFlower: if (init && AIFFindAllyFullFlower != null) { result = AIFFindAllyFullFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFFindAllyFullFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFFindAllyFullFlower(sender); break;
		case (int)Actions.FindEnegyPackRed: if (init && AIFFindEnegyPackRed != null) { result = AIFFindEnegyPackRed(sender); } if (result == BehaveResult.Failure) break; if (ATFFindEnegyPackRed == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFFindEnegyPackRed(sender); break;
		case (int)Actions.GiveOrder: if (init && AIFGiveOrder != null) { result = AIFGiveOrder(sender); } if (result == BehaveResult.Failure) break; if (ATFGiveOrder == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFGiveOrder(sender); break;
		case (int)Actions.Idle: if (init && AIFIdle != null) { result = AIFIdle(sender); } if (result == BehaveResult.Failure) break; if (ATFIdle == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIdle(sender); break;
		case (int)Actions.InstallBomb: if (init && AIFInstallBomb != null) { result = AIFInstallBomb(sender); } if (result == BehaveResult.Failure) break; if (ATFInstallBomb == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFInstallBomb(sender); break;
		case (int)Actions.IsBombExistNearly: if (init && AIFIsBombExistNearly != null) { result = AIFIsBombExistNearly(sender); } if (result == BehaveResult.Failure) break; if (ATFIsBombExistNearly == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIsBombExistNearly(sender); break;
		case (int)Actions.IsEnegyPackHave: if (init && AIFIsEnegyPackHave != null) { result = AIFIsEnegyPackHave(sender); } if (result == BehaveResult.Failure) break; if (ATFIsEnegyPackHave == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIsEnegyPackHave(sender); break;
		case (int)Actions.IsEnemyChampExistNearly: if (init && AIFIsEnemyChampExistNearly != null) { result = AIFIsEnemyChampExistNearly(sender); } if (result == BehaveResult.Failure) break; if (ATFIsEnemyChampExistNearly == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIsEnemyChampExistNearly(sender); break;
		case (int)Actions.IsOnAllyFlower: if (init && AIFIsOnAllyFlower != null) { result = AIFIsOnAllyFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFIsOnAllyFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIsOnAllyFlower(sender); break;
		case (int)Actions.IsOnAllyFullFlower: if (init && AIFIsOnAllyFullFlower != null) { result = AIFIsOnAllyFullFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFIsOnAllyFullFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFIsOnAllyFullFlower(sender); break;
		case (int)Actions.RaiseAllyFlower: if (init && AIFRaiseAllyFlower != null) { result = AIFRaiseAllyFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFRaiseAllyFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFRaiseAllyFlower(sender); break;
		case (int)Actions.TrackAllyFlower: if (init && AIFTrackAllyFlower != null) { result = AIFTrackAllyFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFTrackAllyFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFTrackAllyFlower(sender); break;
		case (int)Actions.TrackAllyFullFlower: if (init && AIFTrackAllyFullFlower != null) { result = AIFTrackAllyFullFlower(sender); } if (result == BehaveResult.Failure) break; if (ATFTrackAllyFullFlower == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFTrackAllyFullFlower(sender); break;
		case (int)Actions.TrackEnegyPackRed: if (init && AIFTrackEnegyPackRed != null) { result = AIFTrackEnegyPackRed(sender); } if (result == BehaveResult.Failure) break; if (ATFTrackEnegyPackRed == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFTrackEnegyPackRed(sender); break;
		case (int)Actions.Turn: if (init && AIFTurn != null) { result = AIFTurn(sender); } if (result == BehaveResult.Failure) break; if (ATFTurn == null) { result = sender.ActiveAgent.Tick(sender); break; } result = ATFTurn(sender); break;
		// An ID outside the nineteen logs an error and fails without calling any forward or the
		// agent.
		default:
			Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
			result = Behave.Runtime.BehaveResult.Failure;
		break;
		}
		// The active ID and parameters are cleared after every dispatch, including the default
		// case; TickInit keeps its value.
		ActiveID = (int)Actions.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0.000000f;
		// The override is checked after the action has already run, so it replaces the returned
		// result but not any effect the action had.
		if (BLChampionBehavior.IsAction(id)) {
			string actionName = ((BLChampionBehavior.ActionType)id).ToString();
			if (Behave.Debugger.Debugging.HasOverride(sender,actionName))
				result = Behave.Debugger.Debugging.GetOverride(sender, actionName);
		}
		return result;
	}

	/// <summary>
	/// Unlike TickAgent, an unknown ID is ignored without a log, and TickInit is left untouched.
	/// </summary>
	public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
	{
		ActiveID = id;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch(id)
		{
		// A reset forward, when set, takes the place of the agent's own Reset entirely.
		case (int)Actions.CheckAllyFullFlowerCount: if (ARFCheckAllyFullFlowerCount != null) { ARFCheckAllyFullFlowerCount(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.CheckEnegyPackCount: if (ARFCheckEnegyPackCount != null) { ARFCheckEnegyPackCount(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.CheckOrderType: if (ARFCheckOrderType != null) { ARFCheckOrderType(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.FindAllyFlower: if (ARFFindAllyFlower != null) { ARFFindAllyFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.FindAllyFullFlower: if (ARFFindAllyFullFlower != null) { ARFFindAllyFullFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.FindEnegyPackRed: if (ARFFindEnegyPackRed != null) { ARFFindEnegyPackRed(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.GiveOrder: if (ARFGiveOrder != null) { ARFGiveOrder(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.Idle: if (ARFIdle != null) { ARFIdle(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.InstallBomb: if (ARFInstallBomb != null) { ARFInstallBomb(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.IsBombExistNearly: if (ARFIsBombExistNearly != null) { ARFIsBombExistNearly(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.IsEnegyPackHave: if (ARFIsEnegyPackHave != null) { ARFIsEnegyPackHave(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.IsEnemyChampExistNearly: if (ARFIsEnemyChampExistNearly != null) { ARFIsEnemyChampExistNearly(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.IsOnAllyFlower: if (ARFIsOnAllyFlower != null) { ARFIsOnAllyFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.IsOnAllyFullFlower: if (ARFIsOnAllyFullFlower != null) { ARFIsOnAllyFullFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.RaiseAllyFlower: if (ARFRaiseAllyFlower != null) { ARFRaiseAllyFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.TrackAllyFlower: if (ARFTrackAllyFlower != null) { ARFTrackAllyFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.TrackAllyFullFlower: if (ARFTrackAllyFullFlower != null) { ARFTrackAllyFullFlower(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.TrackEnegyPackRed: if (ARFTrackEnegyPackRed != null) { ARFTrackEnegyPackRed(sender); } else sender.ActiveAgent.Reset(sender); break;
		case (int)Actions.Turn: if (ARFTurn != null) { ARFTurn(sender); } else sender.ActiveAgent.Reset(sender); break;
		default:
		break;
		}
		ActiveID = (int)Actions.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0.000000f;
	}

	/// <summary>
	/// An ID outside the supported actions returns false and changes nothing. Passing null empties
	/// the slot, so TickAgent skips the init step for that action.
	/// </summary>
	public override bool SetInitForward(int id, Behave.Runtime.TickForward forward)
	{
		switch(id)
		{
		case (int)Actions.CheckAllyFullFlowerCount: AIFCheckAllyFullFlowerCount = forward; break;
		case (int)Actions.CheckEnegyPackCount: AIFCheckEnegyPackCount = forward; break;
		case (int)Actions.CheckOrderType: AIFCheckOrderType = forward; break;
		case (int)Actions.FindAllyFlower: AIFFindAllyFlower = forward; break;
		case (int)Actions.FindAllyFullFlower: AIFFindAllyFullFlower = forward; break;
		case (int)Actions.FindEnegyPackRed: AIFFindEnegyPackRed = forward; break;
		case (int)Actions.GiveOrder: AIFGiveOrder = forward; break;
		case (int)Actions.Idle: AIFIdle = forward; break;
		case (int)Actions.InstallBomb: AIFInstallBomb = forward; break;
		case (int)Actions.IsBombExistNearly: AIFIsBombExistNearly = forward; break;
		case (int)Actions.IsEnegyPackHave: AIFIsEnegyPackHave = forward; break;
		case (int)Actions.IsEnemyChampExistNearly: AIFIsEnemyChampExistNearly = forward; break;
		case (int)Actions.IsOnAllyFlower: AIFIsOnAllyFlower = forward; break;
		case (int)Actions.IsOnAllyFullFlower: AIFIsOnAllyFullFlower = forward; break;
		case (int)Actions.RaiseAllyFlower: AIFRaiseAllyFlower = forward; break;
		case (int)Actions.TrackAllyFlower: AIFTrackAllyFlower = forward; break;
		case (int)Actions.TrackAllyFullFlower: AIFTrackAllyFullFlower = forward; break;
		case (int)Actions.TrackEnegyPackRed: AIFTrackEnegyPackRed = forward; break;
		case (int)Actions.Turn: AIFTurn = forward; break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Passing null sends the action back to the agent's own Tick; unknown IDs return false.
	/// </summary>
	public override bool SetTickForward(int id, Behave.Runtime.TickForward forward)
	{
		switch(id)
		{
		case (int)Actions.CheckAllyFullFlowerCount: ATFCheckAllyFullFlowerCount = forward; break;
		case (int)Actions.CheckEnegyPackCount: ATFCheckEnegyPackCount = forward; break;
		case (int)Actions.CheckOrderType: ATFCheckOrderType = forward; break;
		case (int)Actions.FindAllyFlower: ATFFindAllyFlower = forward; break;
		case (int)Actions.FindAllyFullFlower: ATFFindAllyFullFlower = forward; break;
		case (int)Actions.FindEnegyPackRed: ATFFindEnegyPackRed = forward; break;
		case (int)Actions.GiveOrder: ATFGiveOrder = forward; break;
		case (int)Actions.Idle: ATFIdle = forward; break;
		case (int)Actions.InstallBomb: ATFInstallBomb = forward; break;
		case (int)Actions.IsBombExistNearly: ATFIsBombExistNearly = forward; break;
		case (int)Actions.IsEnegyPackHave: ATFIsEnegyPackHave = forward; break;
		case (int)Actions.IsEnemyChampExistNearly: ATFIsEnemyChampExistNearly = forward; break;
		case (int)Actions.IsOnAllyFlower: ATFIsOnAllyFlower = forward; break;
		case (int)Actions.IsOnAllyFullFlower: ATFIsOnAllyFullFlower = forward; break;
		case (int)Actions.RaiseAllyFlower: ATFRaiseAllyFlower = forward; break;
		case (int)Actions.TrackAllyFlower: ATFTrackAllyFlower = forward; break;
		case (int)Actions.TrackAllyFullFlower: ATFTrackAllyFullFlower = forward; break;
		case (int)Actions.TrackEnegyPackRed: ATFTrackEnegyPackRed = forward; break;
		case (int)Actions.Turn: ATFTurn = forward; break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Passing null restores the fallback to the agent's Reset; unknown IDs return false.
	/// </summary>
	public override bool SetResetForward(int id, Behave.Runtime.ResetForward forward)
	{
		switch(id)
		{
		case (int)Actions.CheckAllyFullFlowerCount: ARFCheckAllyFullFlowerCount = forward; break;
		case (int)Actions.CheckEnegyPackCount: ARFCheckEnegyPackCount = forward; break;
		case (int)Actions.CheckOrderType: ARFCheckOrderType = forward; break;
		case (int)Actions.FindAllyFlower: ARFFindAllyFlower = forward; break;
		case (int)Actions.FindAllyFullFlower: ARFFindAllyFullFlower = forward; break;
		case (int)Actions.FindEnegyPackRed: ARFFindEnegyPackRed = forward; break;
		case (int)Actions.GiveOrder: ARFGiveOrder = forward; break;
		case (int)Actions.Idle: ARFIdle = forward; break;
		case (int)Actions.InstallBomb: ARFInstallBomb = forward; break;
		case (int)Actions.IsBombExistNearly: ARFIsBombExistNearly = forward; break;
		case (int)Actions.IsEnegyPackHave: ARFIsEnegyPackHave = forward; break;
		case (int)Actions.IsEnemyChampExistNearly: ARFIsEnemyChampExistNearly = forward; break;
		case (int)Actions.IsOnAllyFlower: ARFIsOnAllyFlower = forward; break;
		case (int)Actions.IsOnAllyFullFlower: ARFIsOnAllyFullFlower = forward; break;
		case (int)Actions.RaiseAllyFlower: ARFRaiseAllyFlower = forward; break;
		case (int)Actions.TrackAllyFlower: ARFTrackAllyFlower = forward; break;
		case (int)Actions.TrackAllyFullFlower: ARFTrackAllyFullFlower = forward; break;
		case (int)Actions.TrackEnegyPackRed: ARFTrackEnegyPackRed = forward; break;
		case (int)Actions.Turn: ARFTurn = forward; break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Passes each of the 57 slots, three for each of the nineteen actions, by reference to
	/// Resources.ClearDelegate with the same target. A slot added for a new action must be listed
	/// here too.
	/// </summary>
	public override void ResetForwards(object target)
	{
		Resources.ClearDelegate(ref AIFCheckAllyFullFlowerCount, target); Resources.ClearDelegate(ref ATFCheckAllyFullFlowerCount, target); Resources.ClearDelegate(ref ARFCheckAllyFullFlowerCount, target);
		Resources.ClearDelegate(ref AIFCheckEnegyPackCount, target); Resources.ClearDelegate(ref ATFCheckEnegyPackCount, target); Resources.ClearDelegate(ref ARFCheckEnegyPackCount, target);
		Resources.ClearDelegate(ref AIFCheckOrderType, target); Resources.ClearDelegate(ref ATFCheckOrderType, target); Resources.ClearDelegate(ref ARFCheckOrderType, target);
		Resources.ClearDelegate(ref AIFFindAllyFlower, target); Resources.ClearDelegate(ref ATFFindAllyFlower, target); Resources.ClearDelegate(ref ARFFindAllyFlower, target);
		Resources.ClearDelegate(ref AIFFindAllyFullFlower, target); Resources.ClearDelegate(ref ATFFindAllyFullFlower, target); Resources.ClearDelegate(ref ARFFindAllyFullFlower, target);
		Resources.ClearDelegate(ref AIFFindEnegyPackRed, target); Resources.ClearDelegate(ref ATFFindEnegyPackRed, target); Resources.ClearDelegate(ref ARFFindEnegyPackRed, target);
		Resources.ClearDelegate(ref AIFGiveOrder, target); Resources.ClearDelegate(ref ATFGiveOrder, target); Resources.ClearDelegate(ref ARFGiveOrder, target);
		Resources.ClearDelegate(ref AIFIdle, target); Resources.ClearDelegate(ref ATFIdle, target); Resources.ClearDelegate(ref ARFIdle, target);
		Resources.ClearDelegate(ref AIFInstallBomb, target); Resources.ClearDelegate(ref ATFInstallBomb, target); Resources.ClearDelegate(ref ARFInstallBomb, target);
		Resources.ClearDelegate(ref AIFIsBombExistNearly, target); Resources.ClearDelegate(ref ATFIsBombExistNearly, target); Resources.ClearDelegate(ref ARFIsBombExistNearly, target);
		Resources.ClearDelegate(ref AIFIsEnegyPackHave, target); Resources.ClearDelegate(ref ATFIsEnegyPackHave, target); Resources.ClearDelegate(ref ARFIsEnegyPackHave, target);
		Resources.ClearDelegate(ref AIFIsEnemyChampExistNearly, target); Resources.ClearDelegate(ref ATFIsEnemyChampExistNearly, target); Resources.ClearDelegate(ref ARFIsEnemyChampExistNearly, target);
		Resources.ClearDelegate(ref AIFIsOnAllyFlower, target); Resources.ClearDelegate(ref ATFIsOnAllyFlower, target); Resources.ClearDelegate(ref ARFIsOnAllyFlower, target);
		Resources.ClearDelegate(ref AIFIsOnAllyFullFlower, target); Resources.ClearDelegate(ref ATFIsOnAllyFullFlower, target); Resources.ClearDelegate(ref ARFIsOnAllyFullFlower, target);
		Resources.ClearDelegate(ref AIFRaiseAllyFlower, target); Resources.ClearDelegate(ref ATFRaiseAllyFlower, target); Resources.ClearDelegate(ref ARFRaiseAllyFlower, target);
		Resources.ClearDelegate(ref AIFTrackAllyFlower, target); Resources.ClearDelegate(ref ATFTrackAllyFlower, target); Resources.ClearDelegate(ref ARFTrackAllyFlower, target);
		Resources.ClearDelegate(ref AIFTrackAllyFullFlower, target); Resources.ClearDelegate(ref ATFTrackAllyFullFlower, target); Resources.ClearDelegate(ref ARFTrackAllyFullFlower, target);
		Resources.ClearDelegate(ref AIFTrackEnegyPackRed, target); Resources.ClearDelegate(ref ATFTrackEnegyPackRed, target); Resources.ClearDelegate(ref ARFTrackEnegyPackRed, target);
		Resources.ClearDelegate(ref AIFTurn, target); Resources.ClearDelegate(ref ATFTurn, target); Resources.ClearDelegate(ref ARFTurn, target);
	}

	public override void ReflectForwards(object target)
	{
		// A null target returns before any lookup. Each action is looked up under its name with
		// "Action" appended, for example Turn under "TurnAction".
		if (target == null) return;
		ReflectForwards(target, (int)Actions.CheckAllyFullFlowerCount, "CheckAllyFullFlowerCountAction");
		ReflectForwards(target, (int)Actions.CheckEnegyPackCount, "CheckEnegyPackCountAction");
		ReflectForwards(target, (int)Actions.CheckOrderType, "CheckOrderTypeAction");
		ReflectForwards(target, (int)Actions.FindAllyFlower, "FindAllyFlowerAction");
		ReflectForwards(target, (int)Actions.FindAllyFullFlower, "FindAllyFullFlowerAction");
		ReflectForwards(target, (int)Actions.FindEnegyPackRed, "FindEnegyPackRedAction");
		ReflectForwards(target, (int)Actions.GiveOrder, "GiveOrderAction");
		ReflectForwards(target, (int)Actions.Idle, "IdleAction");
		ReflectForwards(target, (int)Actions.InstallBomb, "InstallBombAction");
		ReflectForwards(target, (int)Actions.IsBombExistNearly, "IsBombExistNearlyAction");
		ReflectForwards(target, (int)Actions.IsEnegyPackHave, "IsEnegyPackHaveAction");
		ReflectForwards(target, (int)Actions.IsEnemyChampExistNearly, "IsEnemyChampExistNearlyAction");
		ReflectForwards(target, (int)Actions.IsOnAllyFlower, "IsOnAllyFlowerAction");
		ReflectForwards(target, (int)Actions.IsOnAllyFullFlower, "IsOnAllyFullFlowerAction");
		ReflectForwards(target, (int)Actions.RaiseAllyFlower, "RaiseAllyFlowerAction");
		ReflectForwards(target, (int)Actions.TrackAllyFlower, "TrackAllyFlowerAction");
		ReflectForwards(target, (int)Actions.TrackAllyFullFlower, "TrackAllyFullFlowerAction");
		ReflectForwards(target, (int)Actions.TrackEnegyPackRed, "TrackEnegyPackRedAction");
		ReflectForwards(target, (int)Actions.Turn, "TurnAction");
	}

// Node 0: selector over nodes 1-4. A failed child moves on to the next one in the same tick; a
// running child is resumed on the next tick.
private bool rst0 = false;
	private int idx0 = 0;
/// <summary>
/// Marks the root as ticked so that Reset0 will act on it. A debugger break returns Running with
/// idx0 unchanged, so the same child is tried again later. The recursion is at most four levels
/// deep and repeats the entry checks at each level. While a child runs, idx0 holds it, so earlier
/// children are not re-checked: with evasion and attack failed and command running, the next tick
/// goes straight to Tick3.
/// </summary>
private BehaveResult Tick0(Behave.Runtime.Tree sender) {
	rst0 = true;
	SetActiveComponent(0);
	if (Behave.Debugger.Debugging.ShouldBreak(this,0) && sender.Plugged) { sender.Plugged = false; return BehaveResult.Running; }
	BehaveResult result;
	switch(idx0) {
	case 0: result = Tick1(sender); break;
	case 1: result = Tick2(sender); break;
	case 2: result = Tick3(sender); break;
	case 3: result = Tick4(sender); break;
	// The line below resets idx0 on reaching 4, so this case is reached only if idx0 is out of
	// range on entry; the selector then resets and fails.
	default: Reset0(sender); return BehaveResult.Failure;
	}
	if (result == BehaveResult.Running) return result;
	// Success from any child, or failure of the fourth child (idx0 reaching 4), resets the
	// selector to its first child and returns that result. For example, all four failing gives
	// Failure with idx0 back at 0.
	if (result == BehaveResult.Success || ++idx0 >= 4) { Reset0(sender); return result; }
	return Tick0(sender);
}

/// <summary>
/// The rst0 guard makes a repeated reset do nothing. Otherwise idx0 returns to 0 and all four
/// children are reset, each acting only if its own flag shows it was ticked.
/// </summary>
private void Reset0(Behave.Runtime.Tree sender) {
	if(!rst0) return;
	idx0 = 0;
	Reset1(sender);
	Reset2(sender);
	Reset3(sender);
	Reset4(sender);
	rst0 = false;
}

// Node 1: EvasionTree (T4) by reference, ticked with this tree's agent and data.
private bool rst1 = false;
/// <summary>
/// A finished child (Success or Failure) is reset at once, so its next tick starts from its
/// beginning. A Running child keeps rst1 set, leaving it for a later Reset0.
/// </summary>
private BehaveResult Tick1(Behave.Runtime.Tree sender) {
	rst1 = true;
	SetActiveComponent(1);
	if (Behave.Debugger.Debugging.ShouldBreak(this,1) && sender.Plugged) { sender.Plugged = false; return BehaveResult.Running; }
	// The reference tree receives the sender's agent and data, and this call's sender is passed on
	// as its sender.
	BehaveResult result = ref1.Tick(sender.ActiveAgent, sender, sender.ActiveData);
	if (result != BehaveResult.Running) Reset1(sender);
	return result;
}

/// <summary>
/// Skipped when node 1 has not been ticked since its last reset, so ref1.Reset is never called
/// twice in a row.
/// </summary>
private void Reset1(Behave.Runtime.Tree sender) {
	if(!rst1) return;
	ref1.Reset(sender.ActiveAgent, sender, sender.ActiveData);
	rst1 = false;
}

// Node 2: AttackTree (T0) by reference, ticked with this tree's agent and data.
private bool rst2 = false;
/// <summary>
/// Same pattern as node 1 with ref2: reset as soon as it finishes, left for Reset0 while it runs.
/// </summary>
private BehaveResult Tick2(Behave.Runtime.Tree sender) {
	rst2 = true;
	SetActiveComponent(2);
	if (Behave.Debugger.Debugging.ShouldBreak(this,2) && sender.Plugged) { sender.Plugged = false; return BehaveResult.Running; }
	BehaveResult result = ref2.Tick(sender.ActiveAgent, sender, sender.ActiveData);
	if (result != BehaveResult.Running) Reset2(sender);
	return result;
}

/// <summary>
/// Guarded like Reset1; ref2 is reset only when rst2 shows it was ticked.
/// </summary>
private void Reset2(Behave.Runtime.Tree sender) {
	if(!rst2) return;
	ref2.Reset(sender.ActiveAgent, sender, sender.ActiveData);
	rst2 = false;
}

// Node 3: CommandTree (T3) by reference, ticked with this tree's agent and data.
private bool rst3 = false;
/// <summary>
/// Same pattern with ref3; once entered, ref3 stays the active reference tree until another node is
/// entered.
/// </summary>
private BehaveResult Tick3(Behave.Runtime.Tree sender) {
	rst3 = true;
	SetActiveComponent(3);
	if (Behave.Debugger.Debugging.ShouldBreak(this,3) && sender.Plugged) { sender.Plugged = false; return BehaveResult.Running; }
	BehaveResult result = ref3.Tick(sender.ActiveAgent, sender, sender.ActiveData);
	if (result != BehaveResult.Running) Reset3(sender);
	return result;
}

/// <summary>
/// Guarded like Reset1; ref3 is reset only when rst3 shows it was ticked.
/// </summary>
private void Reset3(Behave.Runtime.Tree sender) {
	if(!rst3) return;
	ref3.Reset(sender.ActiveAgent, sender, sender.ActiveData);
	rst3 = false;
}

// Node 4: ExpansionTree (T5) by reference, ticked with this tree's agent and data.
private bool rst4 = false;
/// <summary>
/// The last child: its Failure is what makes Tick0's index reach 4, so the whole selector fails.
/// </summary>
private BehaveResult Tick4(Behave.Runtime.Tree sender) {
	rst4 = true;
	SetActiveComponent(4);
	if (Behave.Debugger.Debugging.ShouldBreak(this,4) && sender.Plugged) { sender.Plugged = false; return BehaveResult.Running; }
	BehaveResult result = ref4.Tick(sender.ActiveAgent, sender, sender.ActiveData);
	if (result != BehaveResult.Running) Reset4(sender);
	return result;
}

/// <summary>
/// Also reached from Reset0 when an earlier child ends the selector, but does nothing then unless
/// node 4 was ticked.
/// </summary>
private void Reset4(Behave.Runtime.Tree sender) {
	if(!rst4) return;
	ref4.Reset(sender.ActiveAgent, sender, sender.ActiveData);
	rst4 = false;
}
}

#region File Information

//=================================================
// BehaveAI Behavior Tree File
// Name: BTChampionBehaviorT4.cs
// Created: 10/15/2020 2:10:15 PM
//=================================================

#endregion

#region Namespaces

using System;
using Behave.Runtime;
using Behave.Runtime.UnityEngine;

using Resources = Behave.Runtime.Resources;
using Debugging = Behave.Debugger.Debugging;

#endregion

/// <summary>
/// Runs a two-step sequence for an agent: the root ticks a sequence that first ticks the
/// IsBombExistNearly action and ticks Turn only when that succeeds. Tick sets the active agent and
/// data and calls Tick0, which walks down through Tick1 to Tick2 and Tick3. Each action is
/// dispatched through sender.TickAgent, which uses an init or tick delegate stored by
/// SetInitForward, SetTickForward or ReflectForwards, or else falls back to the agent's own Tick.
/// The rst flags record which components have run, so the Reset chain only resets those, and
/// init2/init3 carry whether the next tick of an action counts as its first. A Reset requested
/// during a tick is deferred until the tick returns.
/// </summary>
public class BTChampionBehaviorT4 : Tree
{
	#region Fields
	/// <summary>
	/// Set only by the agent constructor after Debugging.Register; the parameterless constructor
	/// leaves it false, so SetActiveComponent skips Debugging.Update for such instances.
	/// </summary>
	private bool m_DidRegisterDebug;

	/// <summary>
	/// A null forward makes TickAgent or ResetAgent fall back to sender.ActiveAgent.Tick or
	/// sender.ActiveAgent.Reset for that action.
	/// </summary>
	private TickForward AIFIsBombExistNearly;
	private TickForward ATFIsBombExistNearly;
	private ResetForward ARFIsBombExistNearly;
	private TickForward AIFTurn;
	private TickForward ATFTurn;
	private ResetForward ARFTurn;

	/// <summary>
	/// Each flag is set when the component of the same index is ticked and cleared by its Reset
	/// method, so a reset only reaches components that have run since the last reset.
	/// </summary>
	private bool rst0;
	private bool rst1;
	private bool rst2;
	private bool rst3;

	private bool m_Plugged = true;
	/// <summary>
	/// True means the next TickAgent call for IsBombExistNearly (init2) or Turn (init3) passes
	/// init, which runs the init forward; it stays false while the action keeps returning Running.
	/// </summary>
	private bool init2 = true;
	private bool init3 = true;

	/// <summary>
	/// Static, so every instance returns this same array from SupportedActions.
	/// </summary>
	private static int[] sa = new int[] { (int)BLChampionBehavior.ActionType.IsBombExistNearly, (int)BLChampionBehavior.ActionType.Turn };
	#endregion

	#region Construction
	/// <summary>
	/// Puts the tree's shared state back to Unknown, -1 and false before debug registration and
	/// Init; with reflectAgent true it then binds forwards from the agent itself, and
	/// ReflectForwards returns early on a null agent.
	/// </summary>
	internal BTChampionBehaviorT4(IAgent agent, ICollection collection, bool reflectAgent)
	{
		m_Plugged = true;
		init2 = true;
		init3 = true;

		Core.Init();
		ActiveCollection = collection;
		ActiveContext = (int)BLChampionBehavior.ContextType.Unknown;
		LastTickedAction = LastTicked = ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
		LastTickedDecorator = (int)BLChampionBehavior.DecoratorType.Unknown;
		ActiveComponent = -1;
		TickInit = TickActive = false;

		Debugging.Register(this, agent);
		m_DidRegisterDebug = true;

		Init(agent);

		if (reflectAgent)
			ReflectForwards(agent);
	}

	internal BTChampionBehaviorT4(IAgent agent, ICollection collection) : this(agent, collection, true)
	{
	}

	/// <summary>
	/// Only calls Core.Init: no collection, no debug registration and no forwards are set up.
	/// </summary>
	internal BTChampionBehaviorT4()
	{
		Core.Init();
	}

	/// <summary>
	/// Unregisters from the debugger even for instances built by the parameterless constructor,
	/// which never registered.
	/// </summary>
	~BTChampionBehaviorT4()
	{
		Debugging.Unregister(this);
	}
	#endregion

	#region Properties
	public override Type LibraryActions
	{
		get { return typeof(BLChampionBehavior.ActionType); }
	}

	public override int[] SupportedActions
	{
		get { return sa; }
	}

	public override float Frequency
	{
		get { return 1f; }
	}

	public override string Name
	{
		get { return "EvasionTree"; }
	}

	public override string ToString()
	{
		return Name;
	}

	public override int DataSize
	{
		get { return 49; }
	}

	public override bool DebugAvailable
	{
		get { return true; }
	}

	public override byte[] AssetData
	{
		get { return BLChampionBehavior.TreeAssetData(4, this); }
	}

	public override bool Plugged
	{
		get { return m_Plugged; }
		set { m_Plugged = value; }
	}
	#endregion

	#region Tree Tick / Reset
	/// <summary>
	/// Index 0 is the root, 1 the sequence, 2 and 3 the two actions.
	/// </summary>
	private void SetActiveComponent(int id)
	{
		ActiveComponent = id;
		ActiveReferenceTree = null;

		if (m_DidRegisterDebug)
			Debugging.Update(this);
	}

	/// <summary>
	/// Agent and data are only set while Tick0 runs; a Reset called meanwhile just sets
	/// ResetRequest, so the deferred reset runs here once TickActive is false again.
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
			Reset(agent, sender, data);

		return result;
	}

	/// <summary>
	/// Called during a tick, this only records the request for Tick to carry out afterwards.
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
	#endregion

	#region Ticks
	// Ticks the Agent with the given ID.
	public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
	{
		// Success is the default, so with a null init forward the init check passes and the tick
		// forward or agent tick decides the result.
		BehaveResult result = BehaveResult.Success;

		ActiveID = id;
		TickInit = init;

		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;

		string gateName;
		switch (id)
		{
			// IsBombExistNearly
			case (int)BLChampionBehavior.ActionType.IsBombExistNearly:
			{
				// check for an initialization forward if first-time tick
				if (init)
				{
					if (AIFIsBombExistNearly != null)
						result = AIFIsBombExistNearly(sender);

					// A failing init forward ends the case without running the tick, and Failure
					// is returned.
					if (result == BehaveResult.Failure)
						break;
				}

				if (ATFIsBombExistNearly != null)
					result = ATFIsBombExistNearly(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Turn
			case (int)BLChampionBehavior.ActionType.Turn:
			{
				// check for an initialization forward if first-time tick
				if (init)
				{
					if (AIFTurn != null)
						result = AIFTurn(sender);

					if (result == BehaveResult.Failure)
						break;
				}

				if (ATFTurn != null)
					result = ATFTurn(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			default: // invalid option
				Resources.LogError("Tree evaluation error: Invalid ID: " + id);
				result = BehaveResult.Failure;
				break;
		} // end Tick type switch

		ActiveID = (int)BLChampionBehavior.ActionType.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0f;

		// The debugger override runs after the parameters are cleared and replaces the action's
		// own result, for example forcing Turn to fail even if it succeeded.
		if (BLChampionBehavior.IsAction(id))
		{
			gateName = ((BLChampionBehavior.ActionType)id).ToString();
			if (Debugging.HasOverride(sender, gateName))
				result = Debugging.GetOverride(sender, gateName);
		}

		return result;
	} // end Tick()
	
	#endregion

	#region Resets
	// Resets the Agent with the given ID.
	public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
	{
		ActiveID = id;

		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;

		// There is no default case, so an unknown id resets nothing.
		switch (id)
		{
			// IsBombExistNearly
			case (int)BLChampionBehavior.ActionType.IsBombExistNearly:
			{
				if (ARFIsBombExistNearly != null)
					ARFIsBombExistNearly(sender);
				else sender.ActiveAgent.Reset(sender);
			}
			break;
			// Turn
			case (int)BLChampionBehavior.ActionType.Turn:
			{
				if (ARFTurn != null)
					ARFTurn(sender);
				else sender.ActiveAgent.Reset(sender);
			}
			break;
		} // end Reset type switch
		
		ActiveID = (int)BLChampionBehavior.ActionType.Unknown;

		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0f;
	} // end ResetAgent()
	
	#endregion

	#region Set Export Forwards
	// Attempts to set the agent tick forward with the 
	// gate/action with the given ID.
	public override bool SetInitForward(int id, TickForward forward)
	{
		// Unknown ids return false and leave every forward unchanged.
		switch (id)
		{
			case (int)BLChampionBehavior.ActionType.IsBombExistNearly:
				AIFIsBombExistNearly = forward;
				break;
			case (int)BLChampionBehavior.ActionType.Turn:
				AIFTurn = forward;
				break;
			default:
				return false;
		} // end action type switch

		return true;
	} // end SetInitForward()

	// Attempts to set the agent tick forward with the 
	// gate/action with the given ID.
	public override bool SetTickForward(int id, TickForward forward)
	{
		switch (id)
		{
			case (int)BLChampionBehavior.ActionType.IsBombExistNearly:
				ATFIsBombExistNearly = forward;
				break;
			case (int)BLChampionBehavior.ActionType.Turn:
				ATFTurn = forward;
				break;
			default:
				return false;
		} // end action type switch

		return true;
	} // end SetTickForward()

	// Attempts to set the agent reset forward with the 
	// gate/action with the given ID.
	public override bool SetResetForward(int id, ResetForward forward)
	{
		switch (id)
		{
			case (int)BLChampionBehavior.ActionType.IsBombExistNearly:
				ARFIsBombExistNearly = forward;
				break;
			case (int)BLChampionBehavior.ActionType.Turn:
				ARFTurn = forward;
				break;
			default:
				return false;
		} // end action type switch

		return true;
	} // end SetResetForward()

	// Resets all tree forwards referencing the given target object.
	public override void ResetForwards(object target)
	{
		// Each of the six forward fields is passed by reference together with the target.
		Resources.ClearDelegate(ref AIFIsBombExistNearly, target);
		Resources.ClearDelegate(ref ATFIsBombExistNearly, target);
		Resources.ClearDelegate(ref ARFIsBombExistNearly, target);
		Resources.ClearDelegate(ref AIFTurn, target);
		Resources.ClearDelegate(ref ATFTurn, target);
		Resources.ClearDelegate(ref ARFTurn, target);
	} // end ResetForwards()

	// Reflects forwards based on the Tag values given to Forward attributes.
	public override void ReflectForwards(object target)
	{
		// Each action is bound by its tag, for example "TurnAction" for Turn.
		if (target == null) return;
		ReflectForwards(target, (int)BLChampionBehavior.ActionType.IsBombExistNearly, "IsBombExistNearlyAction");
		ReflectForwards(target, (int)BLChampionBehavior.ActionType.Turn, "TurnAction");
	} // end ReflectForwards()

	#endregion

	#region Components
	// Root of the tree.
	private BehaveResult Tick0(Tree sender)
	{
		rst0 = true;
		SetActiveComponent(0);

		// At a breakpoint, a plugged sender is unplugged and Running is returned without ticking
		// children; an already unplugged sender ticks on. Tick1 to Tick3 repeat this pattern.
		if (Debugging.ShouldBreak(this, 0))
		{
			bool wasPlugged = sender.Plugged;
			sender.Plugged = false;
			if (wasPlugged)
				return BehaveResult.Running;
		}

		// A finished sequence resets the whole tree; Running leaves the flags so the next tick
		// resumes where it stopped.
		switch (Tick1(sender))
		{
			case BehaveResult.Success:
				Reset0(sender);
				return BehaveResult.Success;
			case BehaveResult.Failure:
				Reset0(sender);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	private void Reset0(Tree sender)
	{
		// Skips resetting when the root has not ticked since its last reset.
		if (!rst0)
			return;

		Reset1(sender);
		rst0 = false;
	}

	// Sequence: IsBombExistNearly, then Turn.
	private BehaveResult Tick1(Tree sender)
	{
		rst1 = true;
		SetActiveComponent(1);

		if (Debugging.ShouldBreak(this, 1))
		{
			bool wasPlugged = sender.Plugged;
			sender.Plugged = false;
			if (wasPlugged)
				return BehaveResult.Running;
		}

		// Failure from IsBombExistNearly fails and resets the sequence; Running holds; Success
		// falls through to Tick3 in the same tick, so Turn's result becomes the sequence's.
		switch (Tick2(sender))
		{
			case BehaveResult.Failure:
				Reset1(sender);
				return BehaveResult.Failure;
			case BehaveResult.Running:
				return BehaveResult.Running;
			default:
				return Tick3(sender);
		}
	}

	private void Reset1(Tree sender)
	{
		if (!rst1)
			return;

		// Turn is reset before IsBombExistNearly, the reverse of tick order.
		Reset3(sender);
		Reset2(sender);
		rst1 = false;
	}

	// Action: IsBombExistNearly
	private BehaveResult Tick2(Tree sender)
	{
		rst2 = true;
		SetActiveComponent(2);

		if (Debugging.ShouldBreak(this, 2))
		{
			bool wasPlugged = sender.Plugged;
			sender.Plugged = false;
			if (wasPlugged)
				return BehaveResult.Running;
		}

		// If this returns Running, init2 becomes false and the next tick skips the init forward;
		// Success or Failure call Reset2, which sets init2 back to true.
		BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.IsBombExistNearly, init2, sender, string.Empty, 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.IsBombExistNearly;
		init2 = result != BehaveResult.Running;

		switch (result)
		{
			case BehaveResult.Success:
				Reset2(sender);
				return BehaveResult.Success;
			case BehaveResult.Failure:
				Reset2(sender);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	private void Reset2(Tree sender)
	{
		if (!rst2)
			return;

		// Set before ResetAgent so the next tick of this action runs its init forward again.
		init2 = true;
		sender.ResetAgent((int)BLChampionBehavior.ActionType.IsBombExistNearly, sender, string.Empty, 0f);
		rst2 = false;
	}

	// Action: Turn
	private BehaveResult Tick3(Tree sender)
	{
		rst3 = true;
		SetActiveComponent(3);

		if (Debugging.ShouldBreak(this, 3))
		{
			bool wasPlugged = sender.Plugged;
			sender.Plugged = false;
			if (wasPlugged)
				return BehaveResult.Running;
		}

		// Turn is only reached after IsBombExistNearly succeeded in this same tick or an earlier
		// one.
		BehaveResult result = sender.TickAgent((int)BLChampionBehavior.ActionType.Turn, init3, sender, string.Empty, 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLChampionBehavior.ActionType.Turn;
		// Same rule as init2: Running keeps later ticks from re-running the init forward.
		init3 = result != BehaveResult.Running;

		switch (result)
		{
			case BehaveResult.Success:
				Reset3(sender);
				return BehaveResult.Success;
			case BehaveResult.Failure:
				Reset3(sender);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	private void Reset3(Tree sender)
	{
		if (!rst3)
			return;

		// Restores first-tick status for Turn before its reset forward or agent Reset runs.
		init3 = true;
		sender.ResetAgent((int)BLChampionBehavior.ActionType.Turn, sender, string.Empty, 0f);
		rst3 = false;
	}
	#endregion
} // end BTChampionBehaviorT4

/*
 * Drives one computer-controlled game player through three behavior trees (suicidal attack,
 * territorial occupation and territorial expansion), all ticked together on a fixed time step from
 * Update. Each tree calls back into Tick with itself as sender, and Tick hands the tree's active
 * action ID to that tree's handler, which runs either a condition check or a grid action and
 * answers Success or Failure. Targets persist between ticks: the enemy and energy item live on
 * this component, while TargetFlower, PlantedBlock, BabeFlower and BabeFlowerGrower live on
 * AI_Controller, so a plan is built up over several ticks. Movement helpers pick one of four
 * compass directions toward a block and either turn or jump the player one step. Two coroutines
 * poll for up to about three seconds after planting or raising a flower, and clear the shared
 * state once the outcome shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;
using Block = block.Block;
using Flower = upgrowth.Flower;
using GamePlayer = game_player.GamePlayer;
using Bot12Enum;
using Item = item.Item;

/// <summary>
/// 세균 AI BT 동작을 관리하는 클래스
/// </summary>
public class GamePlayerContoller : MonoBehaviour, IAgent
{
	/// <summary>
	/// The controlled player. Update calls Equals on it, so it must be assigned before the first
	/// frame. Every handler reads its block, orientation, order type and disabled flag.
	/// </summary>
	public GamePlayer AgentPlayer { get; set; }
	/// <summary>
	/// Holds the territory targets that the expansion and occupation handlers read and write:
	/// TargetFlower, PlantedBlock, BabeFlower and the BabeFlowerGrower slot.
	/// </summary>
	public AI_Controller AI_Controller { get; set; }
	/// <summary>
	/// Enemy chosen by FindEnemy. It is cleared after an attack and when the agent is disabled, and
	/// it is left unchanged when a later search finds nothing.
	/// </summary>
	public GamePlayer EnemyPlayer { get; set; }
	/// <summary>
	/// Energy item chosen by FindEnegyPackRed. It is cleared after a successful raise or reduce of
	/// a flower, and when the agent is disabled in either territory tree.
	/// </summary>
	public Item TargetItem { get; set; }
	/// <summary>
	/// When true, FindEnemy considers every player of other participants plus monster players of
	/// the agent's own participant. When false, it considers only non-monster players of other
	/// participants.
	/// </summary>
	public bool IsMosterTargetable { get; set; }
	private Tree m_suicidalAttackTree;
	private Tree m_territorialOccupationTree;
	private Tree m_territorialExpansionTree;
	/// <summary>
	/// Seconds between tree ticks. Any Wait action raises it to 0.2 and any Continue action sets it
	/// back to 0.1. One value serves all three trees, so a Wait in one tree slows the other two as
	/// well.
	/// </summary>
	private float tickTime = 0.1f;
	/// <summary>
	/// Time accumulated since the trees last ran; reset to zero whenever they run.
	/// </summary>
	private float tempTime;

	/// <summary>
	/// Clears the enemy and turns monster targeting off before Start, so the first search begins
	/// with no enemy.
	/// </summary>
	void Awake()
	{
		this.EnemyPlayer = null;
		this.IsMosterTargetable = false;
	}

	void Start()
	{
		// Each tree is built with this component as its agent, which is how the trees reach Tick,
		// Reset and SelectTopPriority below. Start runs before the first Update, so the trees
		// exist by the time Update ticks them.
		this.m_suicidalAttackTree = BLSuicidalAttack.InstantiateTree(BLSuicidalAttack.TreeType.SuicidalAttackTree, this);
		this.m_territorialOccupationTree = BLTerritorialOccupationLibrary.InstantiateTree(BLTerritorialOccupationLibrary.TreeType.TerritorialOccupationTree, this);
		this.m_territorialExpansionTree = BLTerritorialExpansion.InstantiateTree(BLTerritorialExpansion.TreeType.TerritorialExpansionTree, this);
	}

	// Update is called once per frame
	void Update()
	{
		// 유저 플레이어이면 AI 도입시 주석 처리 필요.
		if (this.AgentPlayer.Equals(Game.UserGamePlayer))
			return;
		// Frames only add their time until tickTime is reached, and the frame that crosses the
		// threshold runs the trees without adding its own deltaTime. With tickTime 0.1 and 0.04 s
		// frames, tempTime goes 0, 0.04, 0.08, 0.12, and the fourth frame runs the trees.
		if (this.tempTime < tickTime)
		{
			this.tempTime += Time.deltaTime;
			return;
		}
		this.tempTime = 0f;

		// AI behavior tree state (BH_RUNNING, BH_SUCCESS, BH_FAILURE) 에 따라서 
		// behavior tree 리셋 (m_behaviorTree.Reset()) 해줘야함.
		// 하나의 행위를 끝내고 다음 행위로 넘어가기 위해서.
		if (this.m_suicidalAttackTree.Tick() != BehaveResult.Running)
		{
			// A tree that ended in Success or Failure is reset so its next tick starts from the
			// root; a Running tree keeps its place. All three trees tick every step in this fixed
			// order. Each handler has an order-type action that succeeds only when
			// SharedEOrderType matches that tree's order.
			this.m_suicidalAttackTree.Reset();
		}
		if (this.m_territorialOccupationTree.Tick() != BehaveResult.Running)
		{
			this.m_territorialOccupationTree.Reset();
		}
		if (this.m_territorialExpansionTree.Tick() != BehaveResult.Running)
		{
			this.m_territorialExpansionTree.Reset();
		}
	}

	/// <summary>
	/// 트리에 달려 있는 Active Action 노드에서 주기적으로 호출.
	/// behavior tree에서 주기적으로 호출하는 method.
	/// 각 행위 종류별로 behavior 성공 여부 결과 반환
	/// </summary>
	public BehaveResult Tick(Tree sender)
	{
		// Default answer for a sender that is none of the three trees.
		BehaveResult result = BehaveResult.Failure;
		// Dispatch is by calling tree. Each handler casts sender.ActiveID to its own ActionType
		// enum, so an action ID has meaning only within its tree.
		if (sender.Equals(this.m_suicidalAttackTree))
		{
			result = this.TickSuicidalAttackTree(sender);
		}
		else if (sender.Equals(this.m_territorialOccupationTree))
		{
			result = this.TickTerritorialOccupationTree(sender);
		}
		else if (sender.Equals(this.m_territorialExpansionTree))
		{
			result = this.TickTerritorialExpansionTree(sender);
		}
		return result;
	}

	/// <summary>
	/// Keeps no per-tree state; the handlers reset trees and clear targets themselves.
	/// </summary>
	public void Reset(Tree sender)
	{
	}

	/// <summary>
	/// Behave Runtime 모델에서 집중적인 AI 실행순서를 결정하는
	/// Selector 노드에서 짧으면서 우선순위로 넣고 싶은 
	/// 행위노드를 Determinator로 지정할 수 있음
	/// Coding: Undefined
	/// http://renderheads.gitlab.io/behave/UnityIntegration.html 에서
	/// Determinator 검색. Treeinspector.cs 부분 내용 참조.
	/// </summary>
	public int SelectTopPriority(Tree sender, params int[] IDs)
	{
		// Returns the first candidate ID, so the earliest listed child wins. An empty IDs array
		// throws IndexOutOfRangeException.
		return IDs[0];
	}

	public BehaveResult TickSuicidalAttackTree(Tree sender)
	{
		// Any ID that matches none of the branches below leaves result at Failure.
		BLSuicidalAttack.ActionType actionID = (BLSuicidalAttack.ActionType)sender.ActiveID;
		BehaveResult result = BehaveResult.Failure;
		// 내가 주는 공격으로 Player Health가 0 이하가 되는 
		// Instant Die 상황을 피하기 위해 설정
		if (this.AgentPlayer.IsPlayerDisable)
		{
			// A disabled agent restarts this tree and drops its enemy, so the next FindEnemy picks
			// afresh. Failure is returned whatever the active action.
			m_suicidalAttackTree.Reset();
			this.EnemyPlayer = null;
			return BehaveResult.Failure;
		}

		// Order-type gate: succeeds only while the shared order is SuicidalAttack.
		if (actionID == BLSuicidalAttack.ActionType.IsSuicidalAttack)
		{
			if (this.AgentPlayer.SharedEOrderType == EOrderType.SuicidalAttack)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLSuicidalAttack.ActionType.IsPlayerDisable)
		{
			// 공격 성공했을때 에러 발생하므로 넣어
			if (this.AgentPlayer.IsPlayerDisable)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLSuicidalAttack.ActionType.FindEnemy)
		{
			// Succeeds when some candidate exists; FindEnemy decides who counts and stores the
			// nearest.
			if (this.FindEnemy() == true)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLSuicidalAttack.ActionType.IsOnEnemy)
		{
			// Not standing on the enemy resets the tree but still reports Success, so the tree's
			// next tick starts again from the root.
			if (this.IsOnEnemy() == true)
			{
				result = BehaveResult.Success;
			}
			else
			{
				sender.Reset();
				result = BehaveResult.Success;
			}
		}
		else if (actionID == BLSuicidalAttack.ActionType.TrackEnemy)
		{
			// True means a turn or a jump was made this tick. False covers arrival (same block and
			// same facing), a missing player or block, and being unable to move.
			if (this.TrackEnemy() == true)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLSuicidalAttack.ActionType.SuicidalAttack)
		{
			// SuicidalAttack returns true in every case, so this action always succeeds.
			if (this.SuicidalAttack() == true)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLSuicidalAttack.ActionType.Wait)
		{
			// Slows ticking of all three trees to every 0.2 s.
			tickTime = 0.2f;
			result = BehaveResult.Success;
		}
		else if (actionID == BLSuicidalAttack.ActionType.Continue)
		{
			// Restores the normal 0.1 s tick for all three trees.
			tickTime = 0.1f;
			result = BehaveResult.Success;
		}
		if (result == BehaveResult.Success)
		{
			return BehaveResult.Success;
		}
		return result;
	}

	/// <summary>
	/// Scans every participant's players for the nearest one that is not disabled, measuring
	/// world-space distance between transforms, and stores it in EnemyPlayer. Which players qualify
	/// depends on IsMosterTargetable and on whether they belong to the agent's own participant.
	/// When nothing qualifies it returns false and leaves EnemyPlayer as it was.
	/// </summary>
	private bool FindEnemy()
	{
		GamePlayer closestEnemyPlayer = null;
		// Starting at float.MaxValue guarantees the first qualifying player wins its comparison.
		float closestDistance = float.MaxValue;
		foreach (KeyValuePair<string, Dictionary<int, GamePlayer>> kvpDicDicGamePlayer in Game.DicDicGamePlayer)
		{
			string participantID = kvpDicDicGamePlayer.Key;
			Dictionary<int, GamePlayer> DicGamePlayer = kvpDicDicGamePlayer.Value;
			if (IsMosterTargetable)
			{
				if (!participantID.Equals(this.AgentPlayer.ParticipantID))
				{
					foreach (GamePlayer targetGamePlayer in DicGamePlayer.Values)
					{
						float distance = Vector3.Distance(this.AgentPlayer.transform.position, targetGamePlayer.transform.position);
						// The strict less-than keeps the first player found among equally distant
						// ones.
						if (distance < closestDistance && targetGamePlayer.IsPlayerDisable == false)
						{
							closestDistance = distance;
							closestEnemyPlayer = targetGamePlayer;
						}
					}
				}
				else
				{
					// With monster targeting on, players of the agent's own participant qualify
					// only if they are monsters.
					foreach (GamePlayer targetGamePlayer in DicGamePlayer.Values)
					{
						if (targetGamePlayer.EPlayerRole == EPlayerRole.Monster)
						{
							float distance = Vector3.Distance(this.AgentPlayer.transform.position,
																targetGamePlayer.transform.position);
							if (distance < closestDistance &&
								targetGamePlayer.IsPlayerDisable == false)
							{
								closestDistance = distance;
								closestEnemyPlayer = targetGamePlayer;
							}
						}
					}
				}
			}
			else
			{
				if (!participantID.Equals(this.AgentPlayer.ParticipantID))
				{
					foreach (GamePlayer targetGamePlayer in DicGamePlayer.Values)
					{
						// With monster targeting off, only non-monster players of other
						// participants qualify, and the agent's own participant is skipped
						// entirely.
						if (targetGamePlayer.EPlayerRole != EPlayerRole.Monster)
						{
							float distance = Vector3.Distance(this.AgentPlayer.transform.position,
																targetGamePlayer.transform.position);
							if (distance < closestDistance &&
								targetGamePlayer.IsPlayerDisable == false)
							{
								closestDistance = distance;
								closestEnemyPlayer = targetGamePlayer;
							}
						}
					}
				}	
			}
		}

		if (closestEnemyPlayer != null)
		{
			this.EnemyPlayer = closestEnemyPlayer;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when agent and enemy stand on the same grid block and face the same way. A missing
	/// player or block gives false.
	/// </summary>
	private bool IsOnEnemy()
	{
		if ((this.EnemyPlayer == null) || (this.EnemyPlayer.CurrentBlock == null))
		{
			return false;
		}

		if ((this.AgentPlayer == null) || (this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		Vector2 displacement = Vector2.zero;
		// Block X and Y are integers, so a magnitude under 0.1 means both differences are zero.
		displacement.x = this.EnemyPlayer.CurrentBlock.X - this.AgentPlayer.CurrentBlock.X;
		displacement.y = this.EnemyPlayer.CurrentBlock.Y - this.AgentPlayer.CurrentBlock.Y;
		if (displacement.magnitude < 0.1f && this.AgentPlayer.EOrientation == this.EnemyPlayer.EOrientation)
		{
			// 서로 소의 거리에 있고 방향도 일치
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes one movement step toward the enemy's block per call, either a turn or a jump, and
	/// returns true only if that action returned Success.
	/// </summary>
	private bool TrackEnemy()
	{
		Vector2 displacement = Vector2.zero;
		if ((this.EnemyPlayer == null) || (this.EnemyPlayer.CurrentBlock == null) ||
			(this.AgentPlayer == null) || (this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		displacement.x = this.EnemyPlayer.CurrentBlock.X - this.AgentPlayer.CurrentBlock.X;
		displacement.y = this.EnemyPlayer.CurrentBlock.Y - this.AgentPlayer.CurrentBlock.Y;
		if (displacement.magnitude < 0.1f)
		{
			if (this.AgentPlayer.EOrientation == this.EnemyPlayer.EOrientation)
			{
				// 서로 소의 거리에 있고 방향도 일치. 추적 완료 
				return false;
			}
			else
			{
				// 서로 거리에 있지만 방향 일치 안함. 턴 해야함.
				EActionResult result = this.AgentPlayer.Turn(this.AgentPlayer.CurrentBlock, ERotationalOrientation.Clockwise);
				// This is the case where the agent is on the enemy's block but facing another way.
				// It turns clockwise whatever rotation the block allows, and repeats on later
				// ticks until the facings match.
				if (result == EActionResult.Success)
				{
					return true;
				}
				return false;
			}
		}

		// Count is only a placeholder; every branch below replaces it with one of the four
		// directions.
		EOrientation eTrackingDir = EOrientation.Count;
		// Picks the axis with the larger gap. An offset of (3, -5) gives |3| < |5| with negative
		// y, so South. An offset of (-4, 1) gives West.
		if (Mathf.Abs(displacement.x) < Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.y) > 0)
			{
				eTrackingDir = EOrientation.North;
			}
			else
			{
				eTrackingDir = EOrientation.South;
			}
		}
		else if (Mathf.Abs(displacement.x) > Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		else
		{
			// 추적 방향이 동일 X or Y 
			if (Mathf.Sign(displacement.x) > 0)
			{
				// On a tie such as (2, -2), the x axis wins: positive x gives East, anything else
				// gives West. A zero offset cannot reach this point because the 0.1 check has
				// already returned.
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		// AdjacentBlocks is indexed by the direction's integer value. A null entry means there is
		// no block that way, and the step fails.
		Block targetBlock = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eTrackingDir];
		if (targetBlock != null)
		{
			// 점프할 블럭이 있으면
			if (Utilities.IsJumpAvailable(this.AgentPlayer.EOrientation,
				this.AgentPlayer.CurrentBlock, eTrackingDir) == false)
			{
				// 방향이 일치 안함. 턴 해야함.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				// When IsJumpAvailable rejects the current facing for eTrackingDir, the agent
				// turns in whichever single direction the current block allows. The jump comes on
				// a later tick once the facing fits.
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				// A turn needs the current block to allow one rotation direction; a block allowing
				// neither fails the tracking.
				if (eRotatable == ERotationalOrientation.Count)
				{
					return false;
				}

				EActionResult result = this.AgentPlayer.Turn(
											this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
			else
			{
				// 방향이 일치.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				// Jump also receives the block's allowed rotation. If the block allows neither
				// rotation, eRotatable stays Count and is passed as is.
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				EActionResult result = this.AgentPlayer.Jump(
										this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
		}
		else
		{
			return false;
		}

		// Reached when Turn or Jump did not return Success.
		return false;
	}

	/// <summary>
	/// Attacks from the agent's block in its current facing, without checking the attack's own
	/// result. It then clears EnemyPlayer so the next cycle must find a new enemy, and always
	/// returns true.
	/// </summary>
	private bool SuicidalAttack()
	{
		this.AgentPlayer.SuicidalAttack(this.AgentPlayer.CurrentBlock, 
										this.AgentPlayer.EOrientation);
		this.EnemyPlayer = null;
		return true;
	}

	/// <summary>
	/// Territorial Breeding Tree 
	/// </summary>
	private BehaveResult TickTerritorialOccupationTree(Tree sender)
	{
		// Same dispatch pattern as the attack handler, with the ID cast to the occupation tree's
		// enum.
		BLTerritorialOccupationLibrary.ActionType actionID = (BLTerritorialOccupationLibrary.ActionType)sender.ActiveID;
		BehaveResult result = BehaveResult.Failure;
		if (this.AgentPlayer.IsPlayerDisable)
		{
			// A disabled agent drops its item target. Unlike the attack handler, this does not
			// reset the tree or clear the enemy.
			this.TargetItem = null;
			return BehaveResult.Failure;
		}

		if (actionID == BLTerritorialOccupationLibrary.ActionType.IsTerritorialOccupation)
		{
			if (this.AgentPlayer.SharedEOrderType == EOrderType.TerritorialOccupation)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.IsPlayerDisable)
		{
			if (this.AgentPlayer.IsPlayerDisable)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.IsEnegyPackRedHave)
		{
			// Only the front of the gained-item list is checked; see IsEnegyPackRedHave.
			if (this.IsEnegyPackRedHave())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.FindEnegyPackRed)
		{
			if (this.FindEnegyPackRed())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.TrackItem)
		{
			// if 에서는 target이 null이 될수가 없으니 미리 if (this.TargetItem != null) { result = this.TrackItem(); } 체크 안함
			if (this.TrackItem() == true)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.FindTargetFlower)
		{
			if (this.FindTargetFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.IsOnTargetFlower)
		{
			if (this.IsOnTargetFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.OccupyTargetFlower)
		{
			if (this.OccupyTargetFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.TrackTargetFlower)
		{
			if (this.TrackTargetFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.IsItemConsumed)
		{
			// Also succeeds when no item is targeted, because IsItemConsumed treats null as
			// consumed.
			if (this.IsItemConsumed())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.Wait)
		{
			// Same shared tick change as the attack tree's Wait, so it affects all three trees.
			this.tickTime = 0.2f;
			result = BehaveResult.Success;
		}
		else if (actionID == BLTerritorialOccupationLibrary.ActionType.Continue)
		{
			this.tickTime = 0.1f;
			result = BehaveResult.Success;
		}
		return result;
	}

	/// <summary>
	/// Keeps an existing TargetItem that is not yet consumed. Otherwise it picks the nearest
	/// unconsumed EnegyPackRed in Game.DicItem, measured from the agent to the item's block. If
	/// none remains it returns false and leaves TargetItem as it was, whether null or consumed.
	/// </summary>
	private bool FindEnegyPackRed()
	{
		if (this.TargetItem != null && this.TargetItem.IsConsumed == false)
		{
			return true;
		}

		float closestDistance = float.MaxValue;
		Item closestItem = null;

		foreach (KeyValuePair<int, Item> kvpDicItem in Game.DicItem)
		{
			Item targetItem = kvpDicItem.Value;
			if (targetItem.IsConsumed == false && targetItem.EItemType == EItemType.EnegyPackRed)
			{
				float distance = Vector3.Distance(this.AgentPlayer.transform.position,
													targetItem.Block.transform.position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestItem = targetItem;
				}
			}
		}

		if (closestItem != null)
		{
			this.TargetItem = closestItem;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves toward TargetItem's block one turn or jump per call, using the same direction choice
	/// and turn-or-jump rule as TrackEnemy. On arrival it compares the agent's facing with the
	/// item's EOrientation, turns clockwise until they match, and then returns false.
	/// </summary>
	private bool TrackItem()
	{
		// A consumed item also ends tracking, which lets IsItemConsumed take over in the tree.
		if (this.TargetItem == null ||
			this.TargetItem.IsConsumed == true ||
			this.AgentPlayer.CurrentBlock == null)
		{
			return false;
		}

		Vector2 displacement = Vector2.zero;
		displacement.x = this.TargetItem.Block.X - this.AgentPlayer.CurrentBlock.X;
		displacement.y = this.TargetItem.Block.Y - this.AgentPlayer.CurrentBlock.Y;
		if (displacement.magnitude < 0.1f)
		{
			if (this.AgentPlayer.EOrientation == this.TargetItem.EOrientation)
			{
				// 서로 소의 거리에 있고 방향도 일치. 추적 완료 
				return false;
			}
			else
			{
				// 서로 거리에 있지만 방향 일치 안함. 턴 해야함.
				EActionResult result = this.AgentPlayer.Turn(this.AgentPlayer.CurrentBlock, ERotationalOrientation.Clockwise);
				if (result == EActionResult.Success)
				{
					return true;
				}
				return false;
			}
		}

		EOrientation eTrackingDir = EOrientation.Count;
		if (Mathf.Abs(displacement.x) < Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.y) > 0)
			{
				eTrackingDir = EOrientation.North;
			}
			else
			{
				eTrackingDir = EOrientation.South;
			}
		}
		else if (Mathf.Abs(displacement.x) > Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		else
		{
			// 추적 방향이 동일 X or Y 
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		Block targetBlock = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eTrackingDir];
		if (targetBlock != null)
		{
			// 점프할 블럭이 있으면
			if (Utilities.IsJumpAvailable(this.AgentPlayer.EOrientation,
				this.AgentPlayer.CurrentBlock, eTrackingDir) == false)
			{
				// 방향이 일치 안함. 턴 해야함.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				if (eRotatable == ERotationalOrientation.Count)
				{
					return false;
				}

				EActionResult result = this.AgentPlayer.Turn(this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
			else
			{
				// 방향이 일치.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				EActionResult result = this.AgentPlayer.Jump(this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
		}
		else
		{
			return false;
		}

		return false;
	}

	/// <summary>
	/// Looks only at the first gained item type. An EnegyPackRed behind another type gives false,
	/// and so does an empty list.
	/// </summary>
	private bool IsEnegyPackRedHave()
	{
		if ((this.AgentPlayer.LinkedListGainedEItemType.Count > 0) &&
			(this.AgentPlayer.LinkedListGainedEItemType.First.Value == EItemType.EnegyPackRed))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps any TargetFlower already set on AI_Controller. Otherwise it goes through every other
	/// participant, takes the player stored under key 0, and chooses the flower in that player's
	/// SharedHashSetFlower nearest to AI_Controller.AgentPlayer. With no candidate, TargetFlower
	/// stays null and the result is false.
	/// </summary>
	private bool FindTargetFlower()
	{
		if (this.AI_Controller.TargetFlower != null)
		{
			return true;
		}

		float closestDistance = float.MaxValue;
		Flower closestFlower = null;
		foreach (KeyValuePair<string, Dictionary<int, GamePlayer>> kvpDicDicGamePlayer in Game.DicDicGamePlayer)
		{
			string participantID = kvpDicDicGamePlayer.Key;

			if (!participantID.Equals(this.AgentPlayer.ParticipantID))
			{
				Dictionary<int, GamePlayer> DicGamePlayer = kvpDicDicGamePlayer.Value;
				// The dictionary indexer throws KeyNotFoundException if a participant has no
				// player under key 0.
				GamePlayer targetChampionGamePlayer = DicGamePlayer[0];
				foreach (Flower flower in targetChampionGamePlayer.SharedHashSetFlower)
				{
					// Distance is measured from AI_Controller.AgentPlayer, not from this
					// component's AgentPlayer.
					float distance = Vector3.Distance(this.AI_Controller.AgentPlayer.transform.position, flower.Block.transform.position);
					if (distance < closestDistance)
					{
						closestDistance = distance;
						closestFlower = flower;
					}
				}
			}
		}

		if (closestFlower != null)
		{
			this.AI_Controller.TargetFlower = closestFlower;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares grid coordinates only; facing plays no part here.
	/// </summary>
	private bool IsOnTargetFlower()
	{
		if ((this.AI_Controller.TargetFlower == null) || 
			(this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		if ((this.AI_Controller.TargetFlower.Block.X == this.AgentPlayer.CurrentBlock.X) &&
			(this.AI_Controller.TargetFlower.Block.Y == this.AgentPlayer.CurrentBlock.Y))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Raises the target flower if it is already in the agent's SharedHashSetFlower, and reduces it
	/// otherwise. A success clears TargetItem, so the next cycle searches for a fresh energy item.
	/// TargetFlower stays set, so FindTargetFlower keeps returning it.
	/// </summary>
	private bool OccupyTargetFlower()
	{
		if (this.AI_Controller.TargetFlower == null)
		{
			return false;
		}

		EActionResult result;
		if (this.AgentPlayer.SharedHashSetFlower.Contains(this.AI_Controller.TargetFlower))
		{
			result = this.AgentPlayer.RaiseFlower(this.AI_Controller.TargetFlower.Block);
		}
		else
		{
			result = this.AgentPlayer.ReduceFlower(this.AI_Controller.TargetFlower.Block);
		}
		if (result == EActionResult.Success)
		{
			this.TargetItem = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the same movement step as TrackEnemy toward the target flower's block. Arrival returns
	/// false at once, with no facing check.
	/// </summary>
	private bool TrackTargetFlower()
	{
		if ((this.AI_Controller.TargetFlower == null) ||
			(this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		Vector2 displacement = Vector2.zero;
		displacement.x = this.AI_Controller.TargetFlower.Block.X - this.AgentPlayer.CurrentBlock.X;
		displacement.y = this.AI_Controller.TargetFlower.Block.Y - this.AgentPlayer.CurrentBlock.Y;
		if (displacement.magnitude < 0.1f)
		{
			return false;
		}

		EOrientation eTrackingDir = EOrientation.Count;
		if (Mathf.Abs(displacement.x) < Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.y) > 0)
			{
				eTrackingDir = EOrientation.North;
			}
			else
			{
				eTrackingDir = EOrientation.South;
			}
		}
		else if (Mathf.Abs(displacement.x) > Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		else
		{
			// 추적 방향이 동일 X or Y 
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		Block targetBlock = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eTrackingDir];
		if (targetBlock != null)
		{
			// 점프할 블럭이 있으면
			if (Utilities.IsJumpAvailable(this.AgentPlayer.EOrientation,
				this.AgentPlayer.CurrentBlock, eTrackingDir) == false)
			{
				// 방향이 일치 안함. 턴 해야함.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				if (eRotatable == ERotationalOrientation.Count)
				{
					return false;
				}

				EActionResult result = this.AgentPlayer.Turn(
											this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
			else
			{
				// 방향이 일치.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				EActionResult result = this.AgentPlayer.Jump(
										this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
		}
		else
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// Null counts as consumed, so the tree can move on when there is nothing to wait for.
	/// </summary>
	private bool IsItemConsumed()
	{
		if (this.TargetItem == null)
		{
			return true;
		}
		return this.TargetItem.IsConsumed;
	}

	/// <summary>
	/// Territorial Expansion Breeding Tree 
	/// </summary>
	private BehaveResult TickTerritorialExpansionTree(Tree sender)
	{
		// Same dispatch pattern, with the ID cast to the expansion tree's enum.
		BLTerritorialExpansion.ActionType actionID = (BLTerritorialExpansion.ActionType)sender.ActiveID;
		BehaveResult result = BehaveResult.Failure;
		if (this.AgentPlayer.IsPlayerDisable)
		{
			this.TargetItem = null;
			// A disabled agent gives up the grower slot if it holds it, so SelectBabeFlowerGrower
			// can hand the slot to another caller.
			if (this.AgentPlayer.Equals(this.AI_Controller.BabeFlowerGrower))
			{
				this.AI_Controller.BabeFlowerGrower = null;
			}
			return BehaveResult.Failure;
		}
		if (actionID == BLTerritorialExpansion.ActionType.IsTerritorialExpansion)
		{
			if (this.AgentPlayer.SharedEOrderType == EOrderType.TerritorialExpansion)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.IsPlayerDisable)
		{
			if (this.AgentPlayer.IsPlayerDisable)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.IsBabeFlowerExist)
		{
			// Succeeds while AI_Controller holds a BabeFlower. CoCheckingBabeFlowerPlanted sets it
			// and CoCheckingBabeFlowerIsFullGrown clears it.
			if (this.AI_Controller.BabeFlower != null)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.SelectBabeFlowerGrower)
		{
			if (this.SelectBabeFlowerGrower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.FindPlantedBlock)
		{
			if (this.FindPlantedBlock())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.PlantBabeFlower)
		{
			if (this.PlantBabeFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.IsOnPlantedBlock)
		{
			if (this.IsOnPlantedBlock())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.TrackPlantedBlock)
		{
			if (this.TrackPlantedBlock())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.IsEnegyPackHave)
		{
			// Reuses the occupation check, so only an EnegyPackRed at the front of the gained list
			// counts.
			if (this.IsEnegyPackRedHave())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.FindEnegyPackRed)
		{
			if (this.FindEnegyPackRed())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.TrackItem)
		{
			// if 에서는 target이 null이 될수가 없으니 미리 if (this.TargetItem != null) { result = this.TrackItem(); } 체크 안함
			if (this.TrackItem() == true)
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.IsItemConsumed)
		{
			if (this.IsItemConsumed())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.TrackBabeFlower)
		{
			if (this.TrackBabeFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.RaiseBabeFlower)
		{
			if (this.RaiseBabeFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		else if (actionID == BLTerritorialExpansion.ActionType.IsOnBabeFlower)
		{
			if (this.IsOnBabeFlower())
			{
				result = BehaveResult.Success;
			}
			else
			{
				result = BehaveResult.Failure;
			}
		}
		return result;
	}

	/// <summary>
	/// Claims AI_Controller's grower slot. It returns true if the slot is free (and takes it) or is
	/// already held by this agent, and false if another player holds it. The slot is released by
	/// the planting coroutine, by FindPlantedBlock when no block qualifies, and when the holder
	/// becomes disabled.
	/// </summary>
	public bool SelectBabeFlowerGrower()
	{
		if (this.AI_Controller.BabeFlowerGrower != null)
		{
			if (this.AI_Controller.BabeFlowerGrower.Equals(this.AgentPlayer))
			{
				return true;
			}
			return false;
		}
		else
		{
			// Taking the slot here means later callers with a different AgentPlayer get false
			// until it is released.
			this.AI_Controller.BabeFlowerGrower = this.AgentPlayer;
			return true;
		}
	}

	/// <summary>
	/// Chooses a random free block to plant on and stores it in AI_Controller.PlantedBlock, reusing
	/// one already chosen. If the agent owns flowers, candidates lie along the four axes around the
	/// nearest of them; otherwise they are the agent's block and its four neighbours. Blocks
	/// holding a flower upgrowth or any item are dropped, and an empty result releases the grower
	/// slot and returns false.
	/// </summary>
	public bool FindPlantedBlock()
	{
		if (this.AI_Controller.PlantedBlock != null)
		{
			return true;
		}

		Flower closestFlower = null;
		float closestDistance = float.MaxValue;
		foreach (Flower flower in this.AgentPlayer.SharedHashSetFlower)
		{
			Block block = flower.Block;
			float distance = Vector3.Distance(this.AgentPlayer.transform.position, block.transform.position);
			if (distance < closestDistance)
			{
				closestFlower = flower;
				closestDistance = distance;
			}
		}

		if (closestFlower != null)
		{
			// The integer overload of Random.Range excludes its upper bound, so this is 1, and the
			// loop checks one block in each axis direction.
			int neighborDistance = UnityEngine.Random.Range(1, 2);
			HashSet<Block> neighboringBlocks = new HashSet<Block>();
			int flowerBlockX = closestFlower.Block.X;
			int flowerBlockY = closestFlower.Block.Y;
			// With distance 1 and a flower at (0, 5), the loop adds (0, 6) if 6 < Height, (1, 5)
			// if 1 < Width, and (0, 4). It skips (-1, 5) through the bounds check.
			for (int i = 1; i <= neighborDistance; i++)
			{
				if (flowerBlockY + i < Game.Map.Height)
				{
					Block block = Game.Map.Blocks[flowerBlockX, flowerBlockY + i];
					if (block != null)
					{
						neighboringBlocks.Add(block);
					}
				}
				if (flowerBlockX + i < Game.Map.Width)
				{
					Block block = Game.Map.Blocks[flowerBlockX + i, flowerBlockY];
					if (block != null)
					{
						neighboringBlocks.Add(block);
					}
				}
				if (flowerBlockY - i >= 0)
				{
					Block block = Game.Map.Blocks[flowerBlockX, flowerBlockY - i];
					if (block != null)
					{
						neighboringBlocks.Add(block);
					}
				}
				if (flowerBlockX - i >= 0)
				{
					Block block = Game.Map.Blocks[flowerBlockX - i, flowerBlockY];
					if (block != null)
					{
						neighboringBlocks.Add(block);
					}
				}
			}
			// Removes blocks that already carry a flower, and then blocks that carry any item.
			neighboringBlocks.RemoveWhere(delegate (Block b)
			{
				return b.ListUpgrowth.Exists(delegate (upgrowth.Upgrowth ug)
				{
					return ug.EUpgrowthType == EUpgrowthType.Flower;
				});
			});
			neighboringBlocks.RemoveWhere(delegate (Block b)
			{
				return b.HashSetItem.Count > 0;
			});
			List<Block> neighborBlocksList = new List<Block>(neighboringBlocks);
			if (neighborBlocksList.Count > 0)
			{
				// The upper bound is exclusive, so the index reaches every candidate exactly once.
				int randomIndex = UnityEngine.Random.Range(0, neighborBlocksList.Count);
				this.AI_Controller.PlantedBlock = neighborBlocksList[randomIndex];
				return true;
			}
			else
			{
				// Releasing the slot lets a later SelectBabeFlowerGrower call pick a grower again.
				this.AI_Controller.BabeFlowerGrower = null;
				return false;
			}
		}
		else
		{
			// With no flower of its own, the agent falls back to its own block and its neighbours.
			Block currentBlock = this.AgentPlayer.CurrentBlock;
			if (currentBlock == null)
			{
				return false;
			}

			List<Block> neighborBlocks = new List<Block>();
			// The agent's own block is a candidate too, so it may plant where it stands.
			neighborBlocks.Add(this.AgentPlayer.CurrentBlock);
			Block neighbor0 = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)EOrientation.North];
			Block neighbor1 = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)EOrientation.East];
			Block neighbor2 = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)EOrientation.South];
			Block neighbor3 = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)EOrientation.West];
			if (neighbor0 != null) { 
				neighborBlocks.Add(neighbor0);
			}
			if (neighbor1 != null) { 
				neighborBlocks.Add(neighbor1);
			}
			if (neighbor2 != null) { 
				neighborBlocks.Add(neighbor2);
			}
			if (neighbor3 != null) { 
				neighborBlocks.Add(neighbor3);
			}
			if (neighborBlocks.Count > 0)
			{
				neighborBlocks.RemoveAll(delegate (Block b)
				{
					return b.ListUpgrowth.Exists(delegate (upgrowth.Upgrowth ug)
					{
						return ug.EUpgrowthType == EUpgrowthType.Flower;
					});
				});
				neighborBlocks.RemoveAll(delegate (Block b)
				{
					return b.HashSetItem.Count > 0;
				});
				// If every candidate carried a flower or an item, the grower slot is released, as
				// in the flower branch.
				if (neighborBlocks.Count == 0)
				{
					this.AI_Controller.BabeFlowerGrower = null;
					return false;
				}
				int randomIndex = UnityEngine.Random.Range(0, neighborBlocks.Count);
				this.AI_Controller.PlantedBlock = neighborBlocks[randomIndex];
				return true;
			}
			else
			{
				this.AI_Controller.BabeFlowerGrower = null;
				return false;
			}
		}
	}

	/// <summary>
	/// Plants on AI_Controller.PlantedBlock. Only on Success does it start the coroutine that waits
	/// for the flower to appear.
	/// </summary>
	private bool PlantBabeFlower()
	{
		EActionResult result = this.AgentPlayer.PlantFlower(this.AI_Controller.PlantedBlock);
		if (result == EActionResult.Success)
		{
			base.StartCoroutine(this.CoCheckingBabeFlowerPlanted());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Polls PlantedBlock every 0.1 s for a Flower upgrowth whose ChampionGamePlayer shares the
	/// agent's participant ID. On finding one, it records it as BabeFlower and clears PlantedBlock
	/// and the grower slot. On timeout, all three are left as they were.
	/// </summary>
	private IEnumerator CoCheckingBabeFlowerPlanted()
	{
		float dTime = 0.1f;
		float elapsedTime = 0.0f;
		// Adding 0.1 per step gives about 30 polls before elapsedTime reaches 3.0; float rounding
		// can add one more.
		while (elapsedTime < 3.0f)
		{
			yield return new WaitForSeconds(dTime);
			elapsedTime += dTime;
			// The as Flower cast yields null if the matching upgrowth is not a Flower instance,
			// and polling then continues.
			Flower newFlower = this.AI_Controller.PlantedBlock.ListUpgrowth.Find(delegate (upgrowth.Upgrowth ug)
			{
				return ug.EUpgrowthType == EUpgrowthType.Flower &&
						ug.ChampionGamePlayer.ParticipantID.Equals(this.AgentPlayer.ParticipantID);
			}) as Flower;
			if (newFlower != null)
			{
				this.AI_Controller.BabeFlower = newFlower;
				// Clearing PlantedBlock and the slot lets a later FindPlantedBlock choose a fresh
				// block and a new grower be chosen.
				this.AI_Controller.PlantedBlock = null;
				this.AI_Controller.BabeFlowerGrower = null;
				yield break;
			}
		}

		// 실패했음.
	}

	/// <summary>
	/// Compares grid coordinates only.
	/// </summary>
	private bool IsOnPlantedBlock()
	{
		if ((this.AI_Controller.PlantedBlock == null) ||
			(this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		if ((this.AI_Controller.PlantedBlock.X == this.AgentPlayer.CurrentBlock.X) &&
			(this.AI_Controller.PlantedBlock.Y == this.AgentPlayer.CurrentBlock.Y))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the same movement step as TrackEnemy toward PlantedBlock. Arrival returns false with
	/// no facing check.
	/// </summary>
	private bool TrackPlantedBlock()
	{
		if ((this.AI_Controller.PlantedBlock == null) ||
			(this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		Vector2 displacement = Vector2.zero;
		displacement.x = this.AI_Controller.PlantedBlock.X - this.AgentPlayer.CurrentBlock.X;
		displacement.y = this.AI_Controller.PlantedBlock.Y - this.AgentPlayer.CurrentBlock.Y;
		if (displacement.magnitude < 0.1f)
		{
			// 서로 소의 거리에 있음. 추적 완료 
			return false;
		}

		EOrientation eTrackingDir = EOrientation.Count;
		if (Mathf.Abs(displacement.x) < Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.y) > 0)
			{
				eTrackingDir = EOrientation.North;
			}
			else
			{
				eTrackingDir = EOrientation.South;
			}
		}
		else if (Mathf.Abs(displacement.x) > Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		else
		{
			// 추적 방향이 동일 X or Y 
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		Block targetBlock = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eTrackingDir];
		if (targetBlock != null)
		{
			// 점프할 블럭이 있으면
			if (Utilities.IsJumpAvailable(this.AgentPlayer.EOrientation,
				this.AgentPlayer.CurrentBlock, eTrackingDir) == false)
			{
				// 방향이 일치 안함. 턴 해야함.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				if (eRotatable == ERotationalOrientation.Count)
				{
					return false;
				}

				EActionResult result = this.AgentPlayer.Turn(
											this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
			else
			{
				// 방향이 일치.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				EActionResult result = this.AgentPlayer.Jump(
										this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
		}
		else
		{
			return false;
		}

		return false;
	}

	/// <summary>
	/// Raises BabeFlower if the agent owns it, and reduces it otherwise. Each success clears
	/// TargetItem and starts another full-growth watcher, so repeated raises run several watchers
	/// at once.
	/// </summary>
	private bool RaiseBabeFlower()
	{
		if (this.AI_Controller.BabeFlower == null)
		{
			return false;
		}

		EActionResult result = EActionResult.Failure;
		if (this.AgentPlayer.SharedHashSetFlower.Contains(this.AI_Controller.BabeFlower))
		{
			result = this.AgentPlayer.RaiseFlower(this.AI_Controller.BabeFlower.Block);
		}
		else
		{
			result = this.AgentPlayer.ReduceFlower(this.AI_Controller.BabeFlower.Block);
		}
		if (result == EActionResult.Success)
		{
			this.TargetItem = null;
			base.StartCoroutine(this.CoCheckingBabeFlowerIsFullGrown());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Polls BabeFlower every 0.1 s for about 3 s. It clears BabeFlower once the flower is full
	/// grown while still owned by the agent's participant, or as soon as its champion belongs to
	/// another participant. A timeout leaves it set, so IsBabeFlowerExist keeps succeeding.
	/// </summary>
	private IEnumerator CoCheckingBabeFlowerIsFullGrown()
	{
		float dTime = 0.1f;
		float elapsedTime = 0.0f;
		while (elapsedTime < 3.0f)
		{
			yield return new WaitForSeconds(dTime);
			elapsedTime += dTime;
			if (this.AI_Controller.BabeFlower.ChampionGamePlayer.ParticipantID.Equals(this.AgentPlayer.ParticipantID))
			{
				if (this.AI_Controller.BabeFlower.IsFullGrown)
				{
					// Clearing BabeFlower makes IsBabeFlowerExist fail, which lets the tree move
					// on to planting again.
					this.AI_Controller.BabeFlower = null;
					yield break;
				}
			}
			else
			{
				// 실패했음. 누군가 BabeFlower 중간에 공격
				this.AI_Controller.BabeFlower = null;
				yield break;
			}
		}

		// 실패했음.
	}

	/// <summary>
	/// Compares grid coordinates only.
	/// </summary>
	private bool IsOnBabeFlower()
	{
		if ((this.AI_Controller.BabeFlower == null) ||
			(this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		if ((this.AI_Controller.BabeFlower.Block.X == this.AgentPlayer.CurrentBlock.X) &&
			(this.AI_Controller.BabeFlower.Block.Y == this.AgentPlayer.CurrentBlock.Y))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the same movement step as TrackEnemy toward BabeFlower's block. Arrival returns false
	/// with no facing check.
	/// </summary>
	private bool TrackBabeFlower()
	{
		if ((this.AI_Controller.BabeFlower == null) ||
			(this.AgentPlayer.CurrentBlock == null))
		{
			return false;
		}

		Vector2 displacement = Vector2.zero;
		displacement.x = this.AI_Controller.BabeFlower.Block.X - this.AgentPlayer.CurrentBlock.X;
		displacement.y = this.AI_Controller.BabeFlower.Block.Y - this.AgentPlayer.CurrentBlock.Y;
		if (displacement.magnitude < 0.1f)
		{
			// 서로 소의 거리에 있음. 추적 완료 
			return false;
		}

		EOrientation eTrackingDir = EOrientation.Count;
		if (Mathf.Abs(displacement.x) < Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.y) > 0)
			{
				eTrackingDir = EOrientation.North;
			}
			else
			{
				eTrackingDir = EOrientation.South;
			}
		}
		else if (Mathf.Abs(displacement.x) > Mathf.Abs(displacement.y))
		{
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		else
		{
			// 추적 방향이 동일 X or Y 
			if (Mathf.Sign(displacement.x) > 0)
			{
				eTrackingDir = EOrientation.East;
			}
			else
			{
				eTrackingDir = EOrientation.West;
			}
		}
		Block targetBlock = this.AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eTrackingDir];
		if (targetBlock != null)
		{
			// 점프할 블럭이 있으면
			if (Utilities.IsJumpAvailable(this.AgentPlayer.EOrientation,
				this.AgentPlayer.CurrentBlock, eTrackingDir) == false)
			{
				// 방향이 일치 안함. 턴 해야함.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				if (eRotatable == ERotationalOrientation.Count)
				{
					return false;
				}

				EActionResult result = this.AgentPlayer.Turn(
											this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
			else
			{
				// 방향이 일치.
				ERotationalOrientation eRotatable = ERotationalOrientation.Count;
				if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.ClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Clockwise;
				}
				else if (this.AgentPlayer.CurrentBlock.ERotatablity ==
					ERotatablity.AntiClockwiseRotatable)
				{
					eRotatable = ERotationalOrientation.Anticlockwise;
				}

				EActionResult result = this.AgentPlayer.Jump(
										this.AgentPlayer.CurrentBlock, eRotatable);
				if (result == EActionResult.Success)
				{
					return true;
				}
			}
		}
		else
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// 목표 작업을 일정 시간 후에 실행해 줌
	/// </summary>
	protected IEnumerator CoDelayTask(System.Action action, float waitTime)
	{
		// With a waitTime of zero or less nothing is yielded before the action, so the action runs
		// during the StartCoroutine call itself.
		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		action();
	}
}

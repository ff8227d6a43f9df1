/*
 * Drives the player controlled on this device. Each action override checks the request against
 * block and player state, schedules its effects with CoDelayTask coroutines, and tells other
 * participants by sending a pooled network payload through PlayServiceManager. Timed actions share
 * one pattern: set a busy flag, mark the block in HashSetOccupantWithMovement or
 * HashSetOccupantWithAction, then start delayed coroutines that are all timed from the same call.
 * Each coroutine is registered in DicActionReset with a cleanup delegate, and removes that entry
 * itself once it runs. Flower and item results are applied directly only when GooglePlayerIndex is
 * 0; other indices send a request to the participant first in Game.SortedListParticipantID
 * instead.
 */
using manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using upgrowth;

namespace game_player
{
    public class LocalPlayer : GamePlayer
    {
        private int tempCycle;

        protected int DataSendingCycle = 1;

        /// <summary>
        /// Runs the base respawn, and acts only on Success. It points the follow camera at this
        /// player when it is the user's own, then broadcasts the block coordinates and orientation
        /// so other participants place the player the same way.
        /// </summary>
        public override Bot12Enum.EActionResult Respawn(block.Block respawnblock, Bot12Enum.EOrientation eOrientation = Bot12Enum.EOrientation.North)
		{
			Bot12Enum.EActionResult eActionResult = base.Respawn(respawnblock, eOrientation);
			if (eActionResult == Bot12Enum.EActionResult.Success)
			{
				if (this.Equals(Game.UserGamePlayer))
				{
					Game.FollowCamera.Target = base.transform;
				}
				network.PlayerRespawnData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerRespawnData>();
				payload.GamePlayerID = this.GamePlayerID;
				payload.BlockPosX = respawnblock.X;
				payload.BlockPosY = respawnblock.Y;
				payload.IOrientation = (int)eOrientation;
				PlayServiceManager.Instance.SendData<network.PlayerRespawnData>(payload, false);
			}
			return eActionResult;
		}

		/// <summary>
		/// Only a successful death has side effects here. A Champion loses one entry in
		/// Game.ChampionPlayerLifeCouts at its GooglePlayerIndex and is respawned 5 seconds later
		/// on the first starting block of that index, facing North. Other roles get no respawn from
		/// this method.
		/// </summary>
		public override Bot12Enum.EActionResult Die(block.Block block)
		{
			Bot12Enum.EActionResult eActionResult = base.Die(block);
			if (eActionResult == Bot12Enum.EActionResult.Success)
			{
				if (this.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
				{
					Game.ChampionPlayerLifeCouts[this.GooglePlayerIndex] -= 1;
					base.StartCoroutine(base.CoDelayTask(() => {
                        this.Respawn(Game.Map.DicDicStartingBlock[this.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);
                    }, 5f));
					UIManager.Instance.UpdateUIPlayerInfo(this.ParticipantID);
				}
				network.PlayerDieData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerDieData>();
				payload.GamePlayerID = this.GamePlayerID;
				// A death without a block is encoded as coordinates -1, -1, so the payload always
				// carries a position.
				if (block != null)
				{
					payload.BlockPosX = block.X;
					payload.BlockPosY = block.Y;
				}
				else
				{
					payload.BlockPosX = -1;
					payload.BlockPosY = -1;
				}
				PlayServiceManager.Instance.SendData<network.PlayerDieData>(payload, false);
			}
			return eActionResult;
		}

		/// <summary>
		/// Jumps from pivotBlock to a neighbour. The jump direction is the index of nextBlock in
		/// pivotBlock.AdjacentBlocks, read as an EOrientation, so AdjacentBlocks must be ordered
		/// like that enum. This overload sends no network payload; the rotational overload below
		/// sends PlayerJumpData after calling it.
		/// </summary>
		public override Bot12Enum.EActionResult Jump(block.Block pivotBlock, block.Block nextBlock)
		{
			if (pivotBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (pivotBlock.IsRotating)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (nextBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (nextBlock.IsRotating)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (nextBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			// nextBlock must really be adjacent to the pivot; otherwise FindIndex below would
			// return -1 and yield an invalid orientation.
			if (!Array.Exists<block.Block>(pivotBlock.AdjacentBlocks, (block.Block b) => nextBlock.Equals(b)))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (pivotBlock.EJumpability == Bot12Enum.EJumpability.Disable)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			// A jump must be perpendicular to the player's facing: facing North or South allows
			// only East or West, and facing East or West allows only North or South. Example:
			// facing North on a ClockwiseJumpable pivot, East passes and West fails;
			// AntiClockwiseJumpable reverses this.
			Bot12Enum.EOrientation eOrientation = (Bot12Enum.EOrientation)Array.FindIndex<block.Block>(pivotBlock.AdjacentBlocks, (block.Block b) => nextBlock.Equals(b));
			if (this.EOrientation == Bot12Enum.EOrientation.North || this.EOrientation == Bot12Enum.EOrientation.South)
			{
				if (eOrientation == Bot12Enum.EOrientation.North || eOrientation == Bot12Enum.EOrientation.South)
				{
					return Bot12Enum.EActionResult.Failure;
				}
				if (this.EOrientation == Bot12Enum.EOrientation.North)
				{
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.ClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.West)
					{
						return Bot12Enum.EActionResult.Failure;
					}
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.AntiClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.East)
					{
						return Bot12Enum.EActionResult.Failure;
					}
				}
				else if (this.EOrientation == Bot12Enum.EOrientation.South)
				{
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.ClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.East)
					{
						return Bot12Enum.EActionResult.Failure;
					}
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.AntiClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.West)
					{
						return Bot12Enum.EActionResult.Failure;
					}
				}
			}
			else if (this.EOrientation == Bot12Enum.EOrientation.East || this.EOrientation == Bot12Enum.EOrientation.West)
			{
				if (eOrientation == Bot12Enum.EOrientation.East || eOrientation == Bot12Enum.EOrientation.West)
				{
					return Bot12Enum.EActionResult.Failure;
				}
				if (this.EOrientation == Bot12Enum.EOrientation.East)
				{
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.ClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.North)
					{
						return Bot12Enum.EActionResult.Failure;
					}
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.AntiClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.South)
					{
						return Bot12Enum.EActionResult.Failure;
					}
				}
				else if (this.EOrientation == Bot12Enum.EOrientation.West)
				{
					// Same rule turned round: facing West, ClockwiseJumpable permits only North
					// and AntiClockwiseJumpable only South. Taken together, clockwise means North
					// to East, East to South, South to West and West to North.
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.ClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.South)
					{
						return Bot12Enum.EActionResult.Failure;
					}
					if (pivotBlock.EJumpability == Bot12Enum.EJumpability.AntiClockwiseJumpable && eOrientation == Bot12Enum.EOrientation.North)
					{
						return Bot12Enum.EActionResult.Failure;
					}
				}
			}
			// From here the player belongs to no block: it leaves the pivot's GamePlayerSets slot
			// for its facing, and CurrentBlock stays null until landing. Adding it to
			// nextBlock.HashSetOccupantWithMovement makes Turn refuse to rotate that block while
			// the jump is under way.
			this.IsJumping = true;
			this.CurrentBlock.GamePlayerSets[(int)this.EOrientation].Remove(this);
			this.CurrentBlock = null;
			nextBlock.HashSetOccupantWithMovement.Add(this);
			// All three coroutines start together, so their delays count from this call. Example:
			// with JumpPreWaitTime 0.2, JumpingTime 0.5 and JumpPostWaitTime 0.3, the animation
			// starts at 0.2 s, the player lands at 0.7 s and IsJumping clears at 1.0 s.
			this.m_ieJumpPreWait = base.CoDelayTask(delegate
			{
				base.StartCoroutine(this.CoJumpingAnimation(pivotBlock, nextBlock));
				// The stage removes its own DicActionReset entry when it runs, so the dictionary
				// holds entries only for stages still pending.
				this.DicActionReset.Remove(this.m_ieJumpPreWait);
				if (this.m_animator)
				{
					this.m_animator.SetTrigger("T_Jump");
				}
				// Pooled effect objects are placed one unit along negative z from the player and
				// handed back to the pool after 3 seconds by PutGameObjectDelayed.
				GameObject objJumpEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.JumpEffect);
				objJumpEffect.transform.position = base.transform.position + Vector3.back;
				objJumpEffect.transform.eulerAngles = GamePlayer.PlayerEulerAngles[(int)this.EOrientation];
				PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objJumpEffect, Bot12Enum.EPrefabType.JumpEffect, 3f);
				// The user's own player plays the sound at full volume. Other players play it at
				// 0.1 volume, and only while their renderer is visible.
				if (this.Equals(Game.UserGamePlayer))
				{
					this.m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipJump, 1f);
					return;
				}
				if (this.Renderer.isVisible)
				{
					this.m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipJump, 0.1f);
				}
			}, this.JumpPreWaitTime);
			// If this stage is abandoned, the delegate clears the movement mark on nextBlock, so
			// the mark no longer makes Turn refuse that block.
			this.DicActionReset.Add(this.m_ieJumpPreWait, delegate
			{
				nextBlock.HashSetOccupantWithMovement.Remove(this);
			});
			base.StartCoroutine(this.m_ieJumpPreWait);
			this.m_ieJumpAnimation = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieJumpAnimation);
				// Landing puts the player back on a block: it is listed on nextBlock under its
				// unchanged facing, and the movement mark is released.
				this.CurrentBlock = nextBlock;
				nextBlock.GamePlayerSets[(int)this.EOrientation].Add(this);
				nextBlock.HashSetOccupantWithMovement.Remove(this);
				// Items and facilities queued in LinkedListItemGained and
				// LinkedListFacilityEntered are applied only if they are still on the landing
				// block. With GooglePlayerIndex 0 an item is gained at once; otherwise
				// TryGainingItem asks for it. Both lists are emptied afterwards.
				foreach (item.Item item in this.LinkedListItemGained)
				{
					if (this.CurrentBlock.HashSetItem.Contains(item))
					{
						if (this.GooglePlayerIndex == 0)
						{
							this.GainItem(item);
						}
						else
						{
							this.TryGainingItem(item);
						}
					}
				}
				this.LinkedListItemGained.Clear();
				foreach (facility.Facility facility in this.LinkedListFacilityEntered)
				{
					if (this.CurrentBlock.HashSetFacility.Contains(facility))
					{
						this.EnterFacility(facility);
					}
				}
				this.LinkedListFacilityEntered.Clear();
				GameObject objJumpEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.JumpEffect);
				objJumpEffect.transform.position = base.transform.position + Vector3.back;
				objJumpEffect.transform.eulerAngles = GamePlayer.PlayerEulerAngles[(int)this.EOrientation];
				PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objJumpEffect, Bot12Enum.EPrefabType.JumpEffect, 3f);
			}, this.JumpingTime + this.JumpPreWaitTime);
			// Abandoning the landing stage drops the queued items and facilities without applying
			// them, and releases the movement mark.
			this.DicActionReset.Add(this.m_ieJumpAnimation, delegate
			{
				nextBlock.HashSetOccupantWithMovement.Remove(this);
				this.LinkedListItemGained.Clear();
				this.LinkedListFacilityEntered.Clear();
			});
			base.StartCoroutine(this.m_ieJumpAnimation);
			// IsJumping stays true through the post-wait, and the rotational Jump overload returns
			// Running while it is set.
			this.m_ieJumpPostWait = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieJumpPostWait);
				this.IsJumping = false;
			}, this.JumpingTime + this.JumpPreWaitTime + this.JumpPostWaitTime);
			this.DicActionReset.Add(this.m_ieJumpPostWait, delegate
			{
				this.IsJumping = false;
			});
			base.StartCoroutine(this.m_ieJumpPostWait);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Jumps by rotating around pivotBlock. The target is the neighbour in the direction
		/// Utilities.NextOrientation gives for the current facing and rotation. While IsJumping is
		/// still set, the result is Running rather than Failure, so a caller can tell a busy player
		/// from an illegal move.
		/// </summary>
		public override Bot12Enum.EActionResult Jump(block.Block pivotBlock, Bot12Enum.ERotationalOrientation eRotOrientation)
		{
			if (pivotBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsJumping)
			{
				return Bot12Enum.EActionResult.Running;
			}
			if (pivotBlock.EJumpability == Bot12Enum.EJumpability.Disable)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			// The rotation must match the pivot's jumpability; a Disable pivot was already
			// rejected above.
			if (pivotBlock.EJumpability == Bot12Enum.EJumpability.ClockwiseJumpable && eRotOrientation == Bot12Enum.ERotationalOrientation.Anticlockwise)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (pivotBlock.EJumpability == Bot12Enum.EJumpability.AntiClockwiseJumpable && eRotOrientation == Bot12Enum.ERotationalOrientation.Clockwise)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			Bot12Enum.EOrientation eOrientation = Utilities.NextOrientation(this.EOrientation, eRotOrientation);
			// An edge pivot has null neighbours, so a jump off the grid fails here.
			if (pivotBlock.AdjacentBlocks[(int)eOrientation] == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			block.Block nextBlock = pivotBlock.AdjacentBlocks[(int)eOrientation];
			Bot12Enum.EActionResult eActionResult = this.Jump(pivotBlock, nextBlock);
			// PlayerJumpData is sent only when the block overload accepts the jump. Its
			// IOrientation is the facing at the moment of sending, before any of the jump
			// coroutines has run.
			if (eActionResult == Bot12Enum.EActionResult.Success)
			{
				network.PlayerJumpData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerJumpData>();
				payload.GamePlayerID = this.GamePlayerID;
				payload.PreBlockPosX = pivotBlock.X;
				payload.PreBlockPosY = pivotBlock.Y;
				payload.NextBlockPosX = nextBlock.X;
				payload.NextBlockPosY = nextBlock.Y;
				payload.IOrientation = (int)this.EOrientation;
				payload.IRotOrientation = (int)eRotOrientation;
				manager.PlayServiceManager.Instance.SendData<network.PlayerJumpData>(payload, false);
			}
			return eActionResult;
		}

		/// <summary>
		/// Rotates the player around pivotBlock in the requested direction. The block's
		/// ERotatablity must allow that direction. The turn is refused while the block is rotating,
		/// or while any player in HashSetOccupantWithMovement is jumping onto it.
		/// </summary>
		public override Bot12Enum.EActionResult Turn(block.Block pivotBlock, Bot12Enum.ERotationalOrientation eRotOrientation)
		{
			if (pivotBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (pivotBlock.ERotatablity == Bot12Enum.ERotatablity.Disable)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if ((pivotBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable && eRotOrientation == Bot12Enum.ERotationalOrientation.Anticlockwise) || (pivotBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable && eRotOrientation == Bot12Enum.ERotationalOrientation.Clockwise))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (pivotBlock.IsRotating)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (pivotBlock.HashSetOccupantWithMovement.Count > 0)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			// The player leaves the GamePlayerSets slot of its old facing now. It joins the slot
			// of its new facing only when the animation stage ends, so during the turn it is
			// listed under neither.
			this.IsTurning = true;
			pivotBlock.GamePlayerSets[(int)this.EOrientation].Remove(this);
			this.m_ieTurnPreWait = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieTurnPreWait);
				base.StartCoroutine(this.CoTurningAnimation(pivotBlock, eRotOrientation));
				GameObject objTurnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.TurnEffect);
				objTurnEffect.transform.position = base.transform.position + Vector3.back;
				objTurnEffect.transform.eulerAngles = GamePlayer.PlayerEulerAngles[(int)this.EOrientation];
				PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objTurnEffect, Bot12Enum.EPrefabType.TurnEffect, 3f);
				if (this.Equals(Game.UserGamePlayer))
				{
					this.m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipTurn, 1f);
					return;
				}
				if (this.Renderer.isVisible)
				{
					this.m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipTurn, 0.1f);
				}
			}, this.TurningPreWaitTime);
			// The pre-wait stage changes no shared state before it runs, so it registers the
			// shared GamePlayer.DefaultRest delegate.
			this.DicActionReset.Add(this.m_ieTurnPreWait, GamePlayer.DefaultRest);
			base.StartCoroutine(this.m_ieTurnPreWait);
			this.m_ieTurnAnimation = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieTurnAnimation);
				// EOrientation changes only here, at TurningTime plus TurningPreWaitTime. Until
				// then every read of EOrientation, including the payload sent below, still sees
				// the old facing.
				this.EOrientation = Utilities.NextOrientation(this.EOrientation, eRotOrientation);
				pivotBlock.GamePlayerSets[(int)this.EOrientation].Add(this);
				// Queued items and facilities are checked against CurrentBlock, which a turn
				// leaves unchanged.
				foreach (item.Item item in this.LinkedListItemGained)
				{
					if (this.CurrentBlock.HashSetItem.Contains(item))
					{
						if (this.GooglePlayerIndex == 0)
						{
							this.GainItem(item);
						}
						else
						{
							this.TryGainingItem(item);
						}
					}
				}
				this.LinkedListItemGained.Clear();
				foreach (facility.Facility facility in this.LinkedListFacilityEntered)
				{
					if (this.CurrentBlock.HashSetFacility.Contains(facility))
					{
						this.EnterFacility(facility);
					}
				}
				this.LinkedListFacilityEntered.Clear();
				GameObject objTurnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.TurnEffect);
				objTurnEffect.transform.position = base.transform.position + Vector3.back;
				objTurnEffect.transform.eulerAngles = GamePlayer.PlayerEulerAngles[(int)this.EOrientation];
				PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objTurnEffect, Bot12Enum.EPrefabType.TurnEffect, 3f);
			}, this.TurningTime + this.TurningPreWaitTime);
			this.DicActionReset.Add(this.m_ieTurnAnimation, delegate
			{
				this.LinkedListItemGained.Clear();
				this.LinkedListFacilityEntered.Clear();
			});
			base.StartCoroutine(this.m_ieTurnAnimation);
			this.m_ieTurnPostWait = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieTurnPostWait);
				this.IsTurning = false;
			}, this.TurningTime + this.TurningPreWaitTime + this.TurningPostWaitTime);
			this.DicActionReset.Add(this.m_ieTurnPostWait, delegate
			{
				this.IsTurning = false;
			});
			base.StartCoroutine(this.m_ieTurnPostWait);
			// PlayerTurnData is sent at the call, not at completion. IPreOrientation is the
			// current facing, and INextOrientation is the same value NextOrientation will give
			// when the animation stage runs, as long as the facing is not changed in between.
			network.PlayerTurnData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerTurnData>();
			payload.GamePlayerID = this.GamePlayerID;
			payload.BlockPosX = pivotBlock.X;
			payload.BlockPosY = pivotBlock.Y;
			payload.IPreOrientation = (int)this.EOrientation;
			payload.INextOrientation = (int)Utilities.NextOrientation(this.EOrientation, eRotOrientation);
			payload.IRotOrientation = (int)eRotOrientation;
			PlayServiceManager.Instance.SendData<network.PlayerTurnData>(payload, false);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Plants a flower on the block the player stands on. The block must carry no flower of any
		/// owner and no player busy with an action. HashSetOccupantWithAction acts as a per-block
		/// lock, also used by RaiseFlower, ReduceFlower and GiveOrder. It is held from here until
		/// the delayed stage ends or its cleanup delegate runs.
		/// </summary>
		public override Bot12Enum.EActionResult PlantFlower(block.Block block)
		{
			if (block == null || this.CurrentBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!block.Equals(this.CurrentBlock))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (block.ListUpgrowth.Exists((Upgrowth upgrowth) => upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (block.HashSetOccupantWithAction.Count > 0)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			this.IsPlantingFlower = true;
			block.HashSetOccupantWithAction.Add(this);
			this.m_iePlantFlower = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_iePlantFlower);
				if (this.GooglePlayerIndex == 0)
				{
					// The flower check is repeated after PlantingFlowerTime because another flower
					// may have been planted during the delay. In that case nothing is created, but
					// the lock is still released below.
					if (!block.ListUpgrowth.Exists((Upgrowth upgrowth) => upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower))
					{
						GameObject objFlower = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.Flower, this.GooglePlayerIndex);
						objFlower.transform.parent = block.transform;
						// The flower is parented to the block and placed 1.3 units along positive
						// z from the block's position.
						objFlower.transform.position = block.transform.position + Vector3.forward * 1.3f;
						upgrowth.Flower flower = objFlower.AddComponent<upgrowth.Flower>();
						// Ownership goes to the first player listed for this ParticipantID in
						// Game.DicDicGamePlayer. The flower joins SharedHashSetFlower, which
						// GiveOrder walks to send orders.
						flower.ChampionGamePlayer = Game.DicDicGamePlayer[this.ParticipantID][0];
						flower.GooglePlayerIndex = this.GooglePlayerIndex;
						flower.Block = block;
						flower.EUpgrowthType = Bot12Enum.EUpgrowthType.Flower;
						block.ListUpgrowth.Add(flower);
						block.FlowerPlanted(flower);
						this.SharedHashSetFlower.Add(flower);
						GameObject objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex);
						objEffect.transform.parent = block.transform;
						objEffect.transform.position = block.transform.position + Vector3.back;
						PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex, 3f);
						// FlowerUpdatedData carries the resulting owner, position and growth so
						// other participants mirror the new flower.
						network.FlowerUpdatedData payload = network.NetworkDataPool.Instance.GetPayload<network.FlowerUpdatedData>();
						payload.OwnerGooglePlayerIndex = flower.GooglePlayerIndex;
						payload.BlockPosX = this.CurrentBlock.X;
						payload.BlockPosY = this.CurrentBlock.Y;
						payload.GrowthAmount = flower.CurrentGrowthAmount;
						PlayServiceManager.Instance.SendData<network.FlowerUpdatedData>(payload, false);
					}
				}
				else
				{
					// With a GooglePlayerIndex other than 0, nothing is created locally. A
					// RequestForActionData with IPlayerActionType 0 goes to the participant first
					// in Game.SortedListParticipantID; RaiseFlower uses 1 and ReduceFlower uses 2.
					network.RequestForActionData request = network.NetworkDataPool.Instance.GetPayload<network.RequestForActionData>();
					request.GamePlayerID = this.GamePlayerID;
					request.BlockPosX = this.CurrentBlock.X;
					request.BlockPosY = this.CurrentBlock.Y;
					request.IPlayerActionType = 0;
					PlayServiceManager.Instance.SendData<network.RequestForActionData>(Game.SortedListParticipantID.Values[0], request, false);
				}
				block.HashSetOccupantWithAction.Remove(this);
				this.IsPlantingFlower = false;
			}, this.PlantingFlowerTime);
			this.DicActionReset.Add(this.m_iePlantFlower, delegate
			{
				block.HashSetOccupantWithAction.Remove(this);
				this.IsPlantingFlower = false;
			});
			base.StartCoroutine (this.m_iePlantFlower);
			// PlayerPlantFlowerData is sent as soon as the action starts, whether or not the
			// delayed stage later creates a flower.
			network.PlayerPlantFlowerData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerPlantFlowerData>();
			payload.GamePlayerID = this.GamePlayerID;
			payload.BlockPosX = block.X;
			payload.BlockPosY = block.Y;
			PlayServiceManager.Instance.SendData<network.PlayerPlantFlowerData>(payload, false);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Grows the player's own flower on the current block by spending the front entry of
		/// LinkedListGainedEItemType, which must be EnegyPackRed. A flower that is already full
		/// grown is refused.
		/// </summary>
		public override Bot12Enum.EActionResult RaiseFlower(block.Block block)
		{
			if (block == null || this.CurrentBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!block.Equals(this.CurrentBlock))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!block.ListUpgrowth.Exists((Upgrowth upgrowth) => upgrowth.GooglePlayerIndex == this.GooglePlayerIndex && upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.LinkedListGainedEItemType.Count <= 0 || this.LinkedListGainedEItemType.First.Value != Bot12Enum.EItemType.EnegyPackRed)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			upgrowth.Flower flower = block.ListUpgrowth.Find((Upgrowth upgrowth) => upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower) as upgrowth.Flower;
			if (flower.IsFullGrown)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (block.HashSetOccupantWithAction.Count > 0)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			this.IsRaisingFlower = true;
			block.HashSetOccupantWithAction.Add(this);
			// The item is consumed when the action starts, before the delay. The cleanup delegate
			// only releases the block lock and the flag.
			this.ItemConsumed();
			this.m_ieRaiseFlower = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieRaiseFlower);
				if (this.GooglePlayerIndex == 0)
				{
					// If GrowUp brings the flower to full growth, the block is told through
					// FlowerFullGrown. In either case the new growth amount is then broadcast.
					flower.GrowUp();
					if (flower.IsFullGrown)
					{
						block.FlowerFullGrown(flower);
					}
					network.FlowerUpdatedData payload = network.NetworkDataPool.Instance.GetPayload<network.FlowerUpdatedData>();
					payload.OwnerGooglePlayerIndex = flower.GooglePlayerIndex;
					payload.BlockPosX = this.CurrentBlock.X;
					payload.BlockPosY = this.CurrentBlock.Y;
					payload.GrowthAmount = flower.CurrentGrowthAmount;
					PlayServiceManager.Instance.SendData<network.FlowerUpdatedData>(payload, false);
					GameObject objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex);
					objEffect.transform.parent = block.transform;
					objEffect.transform.position = block.transform.position + Vector3.back;
					PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex, 3f);
				}
				else
				{
					network.RequestForActionData request = network.NetworkDataPool.Instance.GetPayload<network.RequestForActionData>();
					request.GamePlayerID = this.GamePlayerID;
					request.BlockPosX = this.CurrentBlock.X;
					request.BlockPosY = this.CurrentBlock.Y;
					request.IPlayerActionType = 1;
					PlayServiceManager.Instance.SendData<network.RequestForActionData>(Game.SortedListParticipantID.Values[0], request, false);
				}
				block.HashSetOccupantWithAction.Remove(this);
				this.IsRaisingFlower = false;
			}, this.RaisingFlowerTime);
			this.DicActionReset.Add(this.m_ieRaiseFlower, delegate
			{
				block.HashSetOccupantWithAction.Remove(this);
				this.IsRaisingFlower = false;
			});
			base.StartCoroutine (this.m_ieRaiseFlower);
			// PlayerRaiseFlowerData announces the start of the action at call time; the growth
			// result follows later in FlowerUpdatedData.
			network.PlayerRaiseFlowerData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerRaiseFlowerData>();
			payload.GamePlayerID = this.GamePlayerID;
			payload.BlockPosX = block.X;
			payload.BlockPosY = block.Y;
			PlayServiceManager.Instance.SendData<network.PlayerRaiseFlowerData>(payload, false);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Attacks another owner's flower on the current block, again spending a front EnegyPackRed
		/// item at the start. After ReducingFlowerTime, with GooglePlayerIndex 0, a flower above
		/// its minimum growth shrinks. A flower already at its minimum is taken over instead.
		/// </summary>
		public override Bot12Enum.EActionResult ReduceFlower(block.Block block)
		{
			if (block == null || this.CurrentBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!block.Equals(this.CurrentBlock))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!block.ListUpgrowth.Exists((Upgrowth upgrowth) => upgrowth.GooglePlayerIndex != this.GooglePlayerIndex && upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.LinkedListGainedEItemType.Count <= 0 || this.LinkedListGainedEItemType.First.Value != Bot12Enum.EItemType.EnegyPackRed)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (block.HashSetOccupantWithAction.Count > 0)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			this.IsReducingFlower = true;
			this.ItemConsumed();
			block.HashSetOccupantWithAction.Add(this);
			upgrowth.Flower flower = block.ListUpgrowth.Find((Upgrowth upgrowth) => upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower) as upgrowth.Flower;
			this.m_ieReduceFlower = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieReduceFlower);
				if (this.GooglePlayerIndex == 0)
				{
					if (!flower.IsMinimumGrown)
					{
						flower.Shrink();
						block.FlowerReduced(flower);
					}
					else
					{
						// Takeover moves the flower from its old champion's SharedHashSetFlower
						// into this player's. It switches the flower's index, champion and
						// material to this player and reports it to the block as newly planted.
						flower.ChampionGamePlayer.SharedHashSetFlower.Remove(flower);
						flower.GooglePlayerIndex = this.GooglePlayerIndex;
						flower.ChampionGamePlayer = this;
						flower.Material = PrefabManager.Instance.MatFlowers[this.GooglePlayerIndex];
						this.SharedHashSetFlower.Add(flower);
						block.FlowerPlanted(flower);
					}
					// Both outcomes are broadcast with the resulting owner and growth amount.
					network.FlowerUpdatedData payload = network.NetworkDataPool.Instance.GetPayload<network.FlowerUpdatedData>();
					payload.OwnerGooglePlayerIndex = flower.GooglePlayerIndex;
					payload.BlockPosX = this.CurrentBlock.X;
					payload.BlockPosY = this.CurrentBlock.Y;
					payload.GrowthAmount = flower.CurrentGrowthAmount;
					PlayServiceManager.Instance.SendData<network.FlowerUpdatedData>(payload, false);
					GameObject objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex);
					objEffect.transform.parent = block.transform;
					objEffect.transform.position = block.transform.position + Vector3.back;
					PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex, 3f);
				}
				else
				{
					network.RequestForActionData request = network.NetworkDataPool.Instance.GetPayload<network.RequestForActionData>();
					request.GamePlayerID = this.GamePlayerID;
					request.BlockPosX = this.CurrentBlock.X;
					request.BlockPosY = this.CurrentBlock.Y;
					request.IPlayerActionType = 2;
					PlayServiceManager.Instance.SendData<network.RequestForActionData>(Game.SortedListParticipantID.Values[0], request, false);
				}
				block.HashSetOccupantWithAction.Remove(this);
				this.IsReducingFlower = false;
			}, this.ReducingFlowerTime);
			this.DicActionReset.Add(this.m_ieReduceFlower, delegate
			{
				block.HashSetOccupantWithAction.Remove(this);
				this.IsReducingFlower = false;
			});
			base.StartCoroutine (this.m_ieReduceFlower);
			network.PlayerReduceFlowerData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerReduceFlowerData>();
			payload.GamePlayerID = this.GamePlayerID;
			payload.BlockPosX = block.X;
			payload.BlockPosY = block.Y;
			PlayServiceManager.Instance.SendData<network.PlayerReduceFlowerData>(payload, false);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Checks and effects come from the base class; this override only broadcasts a successful
		/// bomb installation with its block and direction.
		/// </summary>
		public override Bot12Enum.EActionResult InstallBomb(block.Block block, Bot12Enum.EOrientation eOri)
		{
			Bot12Enum.EActionResult eActionResult = base.InstallBomb(block, eOri);
			if (eActionResult == Bot12Enum.EActionResult.Success)
			{
				network.PlayerInstallBombData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerInstallBombData>();
				payload.GamePlayerID = this.GamePlayerID;
				payload.BlockPosX = block.X;
				payload.BlockPosY = block.Y;
				payload.IOrientation = (int)eOri;
				PlayServiceManager.Instance.SendData<network.PlayerInstallBombData>(payload, false);
			}
			return eActionResult;
		}

		/// <summary>
		/// After a successful attack the player dies through base.Die, not this class's Die. So no
		/// champion life is deducted, no respawn is scheduled and no PlayerDieData is sent; only
		/// the attack itself is broadcast.
		/// </summary>
		public override Bot12Enum.EActionResult SuicidalAttack(block.Block block, Bot12Enum.EOrientation eOri)
		{
			Bot12Enum.EActionResult eActionResult = base.SuicidalAttack(block, eOri);
			if (eActionResult == Bot12Enum.EActionResult.Success)
			{
				base.Die(block);
				network.PlayerSuicidalAttackData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerSuicidalAttackData>();
				payload.GamePlayerID = this.GamePlayerID;
				payload.BlockPosX = block.X;
				payload.BlockPosY = block.Y;
				payload.IOrientation = (int)eOri;
				PlayServiceManager.Instance.SendData<network.PlayerSuicidalAttackData>(payload, false);
			}
			return eActionResult;
		}

		/// <summary>
		/// Issues the next order to every full-grown flower the player owns. The player must stand
		/// on its own full-grown flower. eOrderType must equal Utilities.NextOrderType of the
		/// current SharedEOrderType, so orders advance one step at a time in that sequence.
		/// </summary>
		public override Bot12Enum.EActionResult GiveOrder(block.Block block, Bot12Enum.EOrderType eOrderType)
		{
			if (block == null || this.CurrentBlock == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!block.Equals(this.CurrentBlock))
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (this.IsPlayerDisable || this.IsTransformChanging || this.IsActionPerforming)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			Upgrowth ownUpgrowth = block.ListUpgrowth.Find((Upgrowth ug) => ug.GooglePlayerIndex == this.GooglePlayerIndex && ug.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower);
			if (ownUpgrowth == null)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (!ownUpgrowth.IsFullGrown || ownUpgrowth.EUpgrowthType != Bot12Enum.EUpgrowthType.Flower)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			if (Utilities.NextOrderType(this.SharedEOrderType) != eOrderType)
			{
				return Bot12Enum.EActionResult.Failure;
			}
			this.IsGivingOrder = true;
			block.HashSetOccupantWithAction.Add(this);
			this.m_ieGivingOrder = base.CoDelayTask(delegate
			{
				this.DicActionReset.Remove(this.m_ieGivingOrder);
				// SharedEOrderType changes only when the delay ends, so any order check made
				// during the delay compares against the old order.
				this.SharedEOrderType = eOrderType;
				// Only flowers in SharedHashSetFlower that are full grown at this moment receive
				// the order, and each gets an effect on its own block.
				foreach (upgrowth.Flower flower in this.SharedHashSetFlower)
				{
					if (flower.IsFullGrown)
					{
						flower.Block.OrderReceived(this, eOrderType);
						GameObject objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex);
						objEffect.transform.parent = flower.Block.transform;
						objEffect.transform.position = flower.Block.transform.position + Vector3.back;
						PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, Bot12Enum.EPrefabType.BlockChangeEffect, this.GooglePlayerIndex, 3f);
					}
				}
				// Unlike the flower actions, PlayerGiveOrderData is sent at completion rather than
				// at the start.
				network.PlayerGiveOrderData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerGiveOrderData>();
				payload.GamePlayerID = this.GamePlayerID;
				payload.BlockPosX = block.X;
				payload.BlockPosY = block.Y;
				payload.IOrderType = (int)eOrderType;
				PlayServiceManager.Instance.SendData<network.PlayerGiveOrderData>(payload, false);
				block.HashSetOccupantWithAction.Remove(this);
				this.IsGivingOrder = false;
				this.m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipGiviingOrder);
			}, this.GivingOrderTime);
			this.DicActionReset.Add(this.m_ieGivingOrder, delegate
			{
				block.HashSetOccupantWithAction.Remove(this);
				this.IsGivingOrder = false;
			});
			base.StartCoroutine (this.m_ieGivingOrder);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Like InstallBomb, the base class does the checks and effects; a successful slam is
		/// broadcast with its block and direction.
		/// </summary>
		public override Bot12Enum.EActionResult SeismicSlam(block.Block block, Bot12Enum.EOrientation eOri)
		{
			Bot12Enum.EActionResult eActionResult = base.SeismicSlam(block, eOri);
			if (eActionResult == Bot12Enum.EActionResult.Success)
			{
				network.PlayerSeismicSlamData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerSeismicSlamData>();
				payload.GamePlayerID = this.GamePlayerID;
				payload.BlockPosX = block.X;
				payload.BlockPosY = block.Y;
				payload.IOrientation = (int)eOri;
				PlayServiceManager.Instance.SendData<network.PlayerSeismicSlamData>(payload, false);
			}
			return eActionResult;
		}

		/// <summary>
		/// With GooglePlayerIndex 0, the item is refused when the player already holds
		/// MaxEnegyPackCount items or the item is consumed or pending. For other indices these
		/// checks are skipped and the item is applied as given. Applying marks the item consumed by
		/// this player, adds its type through ItemGained, shows a 3-second effect at the player's
		/// centre and broadcasts PlayerConsumeItemData.
		/// </summary>
		public override Bot12Enum.EActionResult GainItem(item.Item item)
		{
			if (this.GooglePlayerIndex == 0)
			{
				if (this.LinkedListGainedEItemType.Count >= this.MaxEnegyPackCount)
				{
					return Bot12Enum.EActionResult.Failure;
				}
				if (item.IsConsumed || item.IsWaitingForResponse || item.IsWaitingForConsumption)
				{
					return Bot12Enum.EActionResult.Failure;
				}
			}
			item.ItemConsumed(this);
			this.ItemGained(item.EItemType);
			GameObject objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.ItemGainEffect, item.EItemType);
			objEffect.transform.parent = base.transform;
			objEffect.transform.localPosition = GamePlayer.PlayerCenterLocalPos + Vector3.back;
			PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, Bot12Enum.EPrefabType.ItemGainEffect, item.EItemType, 3f);
			network.PlayerConsumeItemData payload = network.NetworkDataPool.Instance.GetPayload<network.PlayerConsumeItemData>();
			payload.GamePlayerID = this.GamePlayerID;
			payload.ItemID = item.ItemID;
			PlayServiceManager.Instance.SendData<network.PlayerConsumeItemData>(payload, false);
			return Bot12Enum.EActionResult.Success;
		}

		/// <summary>
		/// Asks the participant first in Game.SortedListParticipantID to grant an item instead of
		/// taking it directly. It returns true when the request was sent, not when the item was
		/// gained. IsWaitingForResponse is set first, so later attempts here and in GainItem fail
		/// until that flag is cleared.
		/// </summary>
		public bool TryGainingItem(item.Item item)
		{
			if (item.IsConsumed || item.IsWaitingForConsumption || item.IsWaitingForResponse)
			{
				return false;
			}
			if (this.LinkedListGainedEItemType.Count >= this.MaxEnegyPackCount)
			{
				return false;
			}
			item.IsWaitingForResponse = true;
			network.RequestForItemConsumptionData payload = network.NetworkDataPool.Instance.GetPayload<network.RequestForItemConsumptionData>();
			payload.GamePlayerID = this.GamePlayerID;
			payload.ItemID = item.ItemID;
			PlayServiceManager.Instance.SendData<network.RequestForItemConsumptionData>(Game.SortedListParticipantID.Values[0], payload, false);
			return true;
		}

		private void OnTriggerEnter(Collider other)
		{
		}
	}
}

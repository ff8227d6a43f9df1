/*
 * Drives a player copy straight from the actions it is told about; every action method returns
 * Success without checking the move. Jump and Turn wait a short pre-wait, then start a motion
 * coroutine held in m_ieJumpingMotion or m_ieTurningMotion. Each pending pre-wait is registered in
 * DicActionReset, so Die can stop it and undo its motion. Bomb actions stop any running motion and
 * snap the player into place first. Start shortens every delay to 90%.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using network;
using Bot12Enum;
using manager;
using block;
using item;
using upgrowth;

namespace game_player
{
	public class RemotePlayer : GamePlayer 
	{
		/// <summary>
		/// The motion coroutines now running, or null. A new jump or turn stops both before
		/// starting its own, and the reset delegates registered by Jump and Turn null them.
		/// </summary>
		protected IEnumerator m_ieTurningMotion;
		protected IEnumerator m_ieJumpingMotion;
		
		protected override void Awake()
		{
			base.Awake();
		}
		
		protected override void Start () 
		{
            base.Start();
	
            // 상대편 플레이어의 딜레이타임을 0.1 더 줄인다.
            DieTime *= 0.9f;
            RespawnTime *= 0.9f;
            TurningTime *= 0.9f;
            JumpingTime *= 0.9f;
            PlantingFlowerTime *= 0.9f;
            RaisingFlowerTime *= 0.9f;
            ReducingFlowerTime *= 0.9f;
            InstallingBombTime *= 0.9f;
            GivingOrderTime *= 0.9f;

	        // The pre- and post-wait times are scaled too. Jump and Turn read the pre-waits, so a
	        // JumpPreWaitTime of 0.5 s becomes a 0.45 s delay before a jump starts here.
	        TurningPostWaitTime *= 0.9f;
	        JumpPostWaitTime *= 0.9f;
	        TurningPreWaitTime *= 0.9f;
	        JumpPreWaitTime *= 0.9f;
		}
		
		public void SetGamePlayerInfoData(GamePlayerInfoData data)
		{
			// Copies this player's own IsJumping into the animator's B_Jump flag.
			m_animator.SetBool("B_Jump", IsJumping);
		}
		
		public override EActionResult Respawn(Block respawnblock, EOrientation eOrientation = EOrientation.North)
		{
			// Resets the animator and drops every gained item type before placing the player, so a
			// respawned copy carries nothing. This override does not call the base Respawn.
			m_animator.SetTrigger("T_Reset");
			LinkedListGainedEItemType.Clear();
			
			foreach (GameObject energyPack in LinkedListObjGainedEnegyPack)
			{
				// A carried object goes back to the pool as the item type whose index in
				// PrfGainedItems names a prefab contained in its name. For example, a name
				// containing PrfGainedItems[1].name is returned as (EItemType)1.
				for (int i = 0; i < manager.PrefabManager.Instance.PrfGainedItems.Length; i++)
				{
					if (energyPack.name.Contains(manager.PrefabManager.Instance.PrfGainedItems[i].name))
					{
						EItemType eItemType = (EItemType)i;
						manager.PrefabManager.Instance.GameObjectPool.PutGameObject(energyPack, EPrefabType.GainedItem, eItemType);
					}
				}
			}
			
			// The list is cleared after the loop, because a foreach cannot remove entries from the
			// list it is walking.
			LinkedListObjGainedEnegyPack.Clear();
			// Position and rotation come from per-orientation tables indexed by the orientation's
			// integer value.
			transform.position = respawnblock.PlayerPositions[(int)eOrientation];
			CurrentBlock = respawnblock;
			EOrientation = eOrientation;
			transform.eulerAngles = PlayerEulerAngles[(int)eOrientation];

			// The effect variant is chosen by GooglePlayerIndex. It is parented to the player so
			// it follows it, and is returned to the pool after 3 s.
			GameObject respawnEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.RespawnEffect, GooglePlayerIndex);
			respawnEffect.transform.parent = this.transform;
			respawnEffect.transform.localPosition = Vector3.zero + Vector3.back;
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(respawnEffect, EPrefabType.RespawnEffect, GooglePlayerIndex, 3f);
			
			IsDead = false;
			
			return EActionResult.Success;
		}

		
		public override EActionResult Die(Block block)
		{
			// Each remaining entry is a jump or turn pre-wait that has not fired yet, since the
			// pre-wait delegates remove their own entries when they run. Stopping the key cancels
			// the pending start, and the value stops any motion and nulls its field.
			int numReset = 0;
			foreach (KeyValuePair<IEnumerator, Action> pair in DicActionReset)
			{
				StopCoroutine(pair.Key);
				pair.Value();
				Debug.Log(++numReset);
			}
			DicActionReset.Clear();

			LinkedListGainedEItemType.Clear();
			foreach (GameObject energyPack in LinkedListObjGainedEnegyPack)
			{
				for (int i = 0; i < manager.PrefabManager.Instance.PrfGainedItems.Length; i++)
				{
					if (energyPack.name.Contains(manager.PrefabManager.Instance.PrfGainedItems[i].name))
					{
						EItemType eItemType = (EItemType)i;
						manager.PrefabManager.Instance.GameObjectPool.PutGameObject(energyPack, EPrefabType.GainedItem, eItemType);
					}
				}
			}
			
			LinkedListObjGainedEnegyPack.Clear();
			
			GameObject dieEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject( EPrefabType.DieEffect);
			dieEffect.transform.parent = this.transform;
			dieEffect.transform.localPosition = GamePlayer.PlayerCenterLocalPos + Vector3.back;
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(dieEffect, EPrefabType.DieEffect, 3f);
		
			m_animator.SetTrigger("T_Die");
			CurrentBlock = null;
			// CurrentBlock is cleared at once, but the player moves away only after DieTime, so
			// the death animation plays in place first.
			StartCoroutine(CoDelayTask( delegate { transform.position = VeryFarPos; }, DieTime));
			IsDead = true;
			
			// 챔피언 플레이어 수명감소 & UI 업데이트
			if (EPlayerRole == EPlayerRole.Champion)
			{
				// Game.ChampionPlayerLifeCouts has four slots, so GooglePlayerIndex must be 0 to 3
				// here.
				Game.ChampionPlayerLifeCouts[GooglePlayerIndex]--;
                manager.UIManager.Instance.UpdateUIPlayerInfo(ParticipantID);
			}
            
			return EActionResult.Success;
		}
		
		public EActionResult Jump(Block preBlock, Block nextBlock, EOrientation eOri, ERotationalOrientation eRotOri)
		{
			// Declared before it is assigned so the delegate can capture this jump's own iterator.
			// The field m_ieJumpPreWait may be overwritten by a later jump before this one fires.
			IEnumerator ieJumpPreWait = null;
			m_ieJumpPreWait = ieJumpPreWait = CoDelayTask(
				delegate
			{
				// Removed on firing so a later Die does not rerun the reset for a motion that is
				// already underway. It is this jump's own entry, though a later one may be waiting.
				DicActionReset.Remove(ieJumpPreWait);

				// 이동/회전/이동 방해
				if (m_ieJumpingMotion != null)
				{
					StopCoroutine(m_ieJumpingMotion);
				}
				if (m_ieTurningMotion != null)
				{
					StopCoroutine(m_ieTurningMotion);
				}
				// The latest jump or turn wins: whichever motion was running is stopped, not
				// queued.
				m_ieJumpingMotion = CoJumpingMotion(preBlock, nextBlock, eOri, eRotOri);
				StartCoroutine(m_ieJumpingMotion);
			}
			, JumpPreWaitTime);
			// Die runs this entry. It stops whichever jump motion is running at that moment and
			// clears the field, while Die stops the pending pre-wait itself through the key.
			DicActionReset.Add(m_ieJumpPreWait, 
				delegate 
			{ 
				if (m_ieJumpingMotion != null)
				{
					StopCoroutine(m_ieJumpingMotion);
				}
				m_ieJumpingMotion = null;
			});
			StartCoroutine(m_ieJumpPreWait);
			return EActionResult.Success;
		}
		
		public EActionResult Turn(Block pivotBlock, EOrientation ePreOri, EOrientation eNextOri, ERotationalOrientation eRotOri)
		{
			IEnumerator ieTurnPreWait = null;
			// The same pre-wait, interrupt and reset pattern as Jump, for a turn around pivotBlock
			// after TurningPreWaitTime.
			m_ieTurnPreWait = ieTurnPreWait = CoDelayTask(delegate
			{				
				DicActionReset.Remove(ieTurnPreWait);

				// 이동/회전/이동 방해
				if (m_ieJumpingMotion != null)
				{
					StopCoroutine(m_ieJumpingMotion);
				}
				if (m_ieTurningMotion != null)
				{
					StopCoroutine(m_ieTurningMotion);
				}
				m_ieTurningMotion = CoTurningMotion(pivotBlock, ePreOri, eNextOri, eRotOri);
				StartCoroutine(m_ieTurningMotion);
			}
			, TurningPreWaitTime);
			DicActionReset.Add(m_ieTurnPreWait,
				delegate
			{ 
				if (m_ieTurningMotion != null)
				{
					StopCoroutine(m_ieTurningMotion);
				}
				m_ieTurningMotion = null;
			});
			StartCoroutine(m_ieTurnPreWait);
			return EActionResult.Success;
		}
		
		public override EActionResult InstallBomb(Block block, EOrientation eOri)
		{
			// Unlike Jump and Turn, there is no pre-wait: running motions stop at once.
			if (m_ieJumpingMotion != null)
			{
				StopCoroutine(m_ieJumpingMotion);
				m_ieJumpingMotion = null;
			}
			if (m_ieTurningMotion != null)
			{
				StopCoroutine(m_ieTurningMotion);
				m_ieTurningMotion = null;
			}
			
			// The player is snapped to the block's slot for eOri, so the bomb is placed from the
			// stated spot rather than from wherever an interrupted motion left the player.
			transform.position = block.PlayerPositions[(int)eOri];
			transform.eulerAngles = PlayerEulerAngles[(int)eOri];
			
			ItemConsumed();
			
			GameObject objBomb = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.Bomb);
			// The bomb sits at the player's centre, moved one unit along -z, and faces the
			// player's direction.
			objBomb.transform.position = transform.TransformPoint(PlayerCenterLocalPos) + Vector3.back;
			objBomb.transform.eulerAngles = PlayerEulerAngles[(int)eOri];
			// Block and EOrientation must be set before Activate, because the bomb's hit sweep
			// reads Block.AdjacentHalfPositions[(int)EOrientation].
			installation.Bomb bomb = objBomb.GetComponent<installation.Bomb>();
			bomb.EOrientation = eOri;
			bomb.Block = block;
			bomb.EInstallationType = EInstallationType.Bomb;
			bomb.Installer = this;
			bomb.Activate();
			
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objBomb, EPrefabType.Bomb, 5);
			
			return EActionResult.Success;
		}

		public override EActionResult SuicidalAttack(Block block, EOrientation eOri)
		{
			if (m_ieJumpingMotion != null)
			{
				StopCoroutine(m_ieJumpingMotion);
				m_ieJumpingMotion = null;
			}
			if (m_ieTurningMotion != null)
			{
				StopCoroutine(m_ieTurningMotion);
				m_ieTurningMotion = null;
			}
			
			transform.position = block.PlayerPositions[(int)eOri];
			transform.eulerAngles = PlayerEulerAngles[(int)eOri];
			
			// InstantBomb starts its eruption inside Activate, with no ready delay.
			GameObject objInstantBomb = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.InstantBomb);
			objInstantBomb.transform.position = transform.TransformPoint(PlayerCenterLocalPos) + Vector3.back;
			objInstantBomb.transform.eulerAngles = PlayerEulerAngles[(int)eOri];
			installation.InstantBomb instantBomb = objInstantBomb.GetComponent<installation.InstantBomb>();
			instantBomb.EOrientation = eOri;
			instantBomb.Block = block;
			instantBomb.EInstallationType = EInstallationType.Bomb;
			instantBomb.Installer = this;
			instantBomb.Activate();
			
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objInstantBomb, EPrefabType.InstantBomb, 5);
			
			// This calls GamePlayer's Die, not the override above, so DicActionReset and the
			// champion life count are left as they are.
			base.Die(block);
			
			return EActionResult.Success;
		}

		public override EActionResult SeismicSlam(Block block, EOrientation eOri)
		{
			if (m_ieJumpingMotion != null)
			{
				StopCoroutine(m_ieJumpingMotion);
				m_ieJumpingMotion = null;
			}
			if (m_ieTurningMotion != null)
			{
				StopCoroutine(m_ieTurningMotion);
				m_ieTurningMotion = null;
			}
			
			// T_Reset comes before T_Punch so the punch starts from the reset state even
			// mid-motion. Unlike SuicidalAttack, the player does not die.
			m_animator.SetTrigger("T_Reset");
			transform.position = block.PlayerPositions[(int)eOri];
			transform.eulerAngles = PlayerEulerAngles[(int)eOri];
			
			m_animator.SetTrigger("T_Punch");
			
			GameObject objInstantBomb = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.InstantBomb);
			objInstantBomb.transform.position = transform.TransformPoint(PlayerCenterLocalPos) + Vector3.back;
			objInstantBomb.transform.eulerAngles = PlayerEulerAngles[(int)eOri];
			installation.InstantBomb instantBomb = objInstantBomb.GetComponent<installation.InstantBomb>();
			instantBomb.EOrientation = eOri;
			instantBomb.Block = block;
			instantBomb.EInstallationType = EInstallationType.Bomb;
			instantBomb.Installer = this;
			instantBomb.Activate();
			
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objInstantBomb, EPrefabType.InstantBomb, 5);
			
			return EActionResult.Success;
		}
		
		public override EActionResult PlantFlower(Block block)
		{
			// Reports success with no visible change.
			return EActionResult.Success;
		}

		public override EActionResult RaiseFlower(Block block)
		{
			// RaiseFlower and ReduceFlower only call ItemConsumed, with no effect on the block.
			ItemConsumed();
			
			return EActionResult.Success;
		}

		public override EActionResult ReduceFlower(Block block)
		{
			ItemConsumed();
			
			return EActionResult.Success;
		}

		public override EActionResult GiveOrder(Block block, EOrderType eOrderType)
		{
			// The order is stored first. Only full-grown flowers in SharedHashSetFlower pass it to
			// their block and get an effect; the others are skipped.
			SharedEOrderType = eOrderType;
			
			Debug.Log(SharedHashSetFlower.Count);
			foreach (Flower flower in SharedHashSetFlower)
			{
				if (flower.IsFullGrown)
				{
					flower.Block.OrderReceived(this,eOrderType);
					
					// The effect variant is chosen by GooglePlayerIndex. It is parented to the
					// flower's block and returned to the pool after 3 s.
					GameObject objEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, GooglePlayerIndex);
					objEffect.transform.parent = flower.Block.transform;
					objEffect.transform.position = flower.Block.transform.position + Vector3.back;
					manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.BlockChangeEffect, GooglePlayerIndex, 3f);
				}
			}
			
			// The sound plays once per order, even when no flower qualified.
			m_audioSource.PlayOneShot(manager.SoundManager.Instance.AudioClipGiviingOrder);
			
			return EActionResult.Success;
		}
		
		public override EActionResult GainItem(Item item)
		{
			// The item is told that this player took it before the player records its type.
			item.ItemConsumed(this);
			
			ItemGained(item.EItemType);
            // The gain effect variant is chosen by the item's type and returned to the pool after
            // 3 s.
            GameObject objEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.ItemGainEffect, item.EItemType);
            objEffect.transform.parent = this.transform;
			objEffect.transform.localPosition = GamePlayer.PlayerCenterLocalPos + Vector3.back;
            manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.ItemGainEffect, item.EItemType, 3f);

			return EActionResult.Success;
		}
	}
}

/*
 * Deals one point of damage to nearby local or single players during a short window after
 * Activate. Activate spawns the pooled shock wave effect under this object, sets IsExploding and
 * schedules it to clear after EruptionDuration. Update then casts every 0.03 s and records each
 * damaged player. Block must be set before activation, since Update reads its position, and
 * OnDisable resets state so the pooled object can be reused.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Bot12Enum;
using manager;
using game_player;

namespace installation
{
	/// <summary>
	/// Radial blast centered on the block itself, not a facing line. Damages for 0.3 s.
	/// </summary>
	public class ShockWave : Installation 
	{
		private float hitCheckElapsed = 0;
		
		public bool IsExploding
		{
			get; 
			private set;
		}
		public float EruptionDuration
		{
			get;
			private set;
		}
		public float ExplotionReayTime
		{
			get;
			set;
		}
		public HashSet<GamePlayer> HashSetProcessedPlayer
		{
			get;
			set;
		}
		
		private void Awake()
		{
			EruptionDuration = 0.3f;
			HashSetProcessedPlayer = new HashSet<GamePlayer>();
			
			IsExploding = false;
		}
		
		private void OnDisable()
		{
			IsExploding = false;
			// Cleared so that a reused pooled object can damage players it hurt in an earlier use.
			HashSetProcessedPlayer.Clear();
		}
		
		public void Activate()
		{
			GameObject objShockWaveEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.ShockWaveEffect);
			objShockWaveEffect.transform.parent = this.transform; 
			objShockWaveEffect.transform.localPosition = Vector3.zero;
			objShockWaveEffect.transform.localEulerAngles = Vector3.zero;
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objShockWaveEffect, EPrefabType.ShockWaveEffect, 3); 
			IsExploding = true;
			StartCoroutine(CoDelayTask( delegate { IsExploding = false; }, EruptionDuration));
		}
		
		private void Update()
		{
			if (IsExploding)
			{
				if (hitCheckElapsed < 0.03f)
				{
					hitCheckElapsed += Time.deltaTime;
					return;	
				}
				hitCheckElapsed = 0;
				
				int layerMask = 1 << LayerMask.NameToLayer("Character");
				layerMask = ~layerMask;
				
				// A sphere of radius 3.8 is cast 3 units along +z, so it hits every orientation
				// equally.
				RaycastHit[] sphereHits = Physics.SphereCastAll(Block.transform.position, 3.8f, Vector3.forward, 3);

				Array.ForEach(sphereHits, 
					          delegate(RaycastHit rh) 
				 	{ 
					GamePlayer adjacentGamePlayer = rh.transform.GetComponent<GamePlayer>();
					if (adjacentGamePlayer && !HashSetProcessedPlayer.Contains(adjacentGamePlayer))
					{
						// Only LocalPlayer and SinglePlayer instances are damaged; remote players
						// are skipped.
						if (adjacentGamePlayer is LocalPlayer || adjacentGamePlayer is SinglePlayer)
						{
							// Only champions and minions are hurt, each once per activation.
							if (adjacentGamePlayer.EPlayerRole == EPlayerRole.Champion || adjacentGamePlayer.EPlayerRole == EPlayerRole.Minion)
							{
								// Returns before the player is recorded, so an unbeatable player
								// is checked again on later casts and can be hit if the status
								// ends within the window.
								if (adjacentGamePlayer.IsUnbeatable)
								{
									return;
								}
								// For example, HP 3 becomes 2, while HP 1 calls Die, and HP is set
								// to 0 only when Die reports Success.
								if (adjacentGamePlayer.HP - 1 <= 0)
								{
									if (adjacentGamePlayer.Die(adjacentGamePlayer.CurrentBlock) == EActionResult.Success)
									{
										adjacentGamePlayer.HP = 0;
									}
								}
								else
								{
									adjacentGamePlayer.HP--;
								}
								HashSetProcessedPlayer.Add(adjacentGamePlayer);
							}
						}
					}
				}
				);
			}
		}
	}
}

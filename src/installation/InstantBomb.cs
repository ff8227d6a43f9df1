/*
 * Works like Bomb without a ready phase: Activate shows the explosion and starts a 0.2 s eruption
 * at once. While IsExploding, Update sweeps the same capsule, and each LocalPlayer or SinglePlayer
 * champion or minion it touches loses one HP, at most once per player per activation. Block and
 * EOrientation must be set before Activate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Bot12Enum;
using manager;
using game_player;

namespace installation
{
	public class InstantBomb : Installation 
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
			EruptionDuration = 0.2f;
			HashSetProcessedPlayer = new HashSet<GamePlayer>();
			
			IsExploding = false;
		}
		
		private void OnDisable()
		{
			IsExploding = false;
			HashSetProcessedPlayer.Clear();
		}
		
		public void Activate()
		{
			GameObject objExplosionEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.ExplosionEffect);
			objExplosionEffect.transform.parent = this.transform; 
			objExplosionEffect.transform.localPosition = Vector3.zero;
			objExplosionEffect.transform.localEulerAngles = Vector3.zero;
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objExplosionEffect, EPrefabType.ExplosionEffect, 3); 
			// The eruption starts here, but the first sweep still waits for the 0.03 s buildup in
			// Update. At 60 frames per second a 0.2 s eruption gets about four sweeps.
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
				
				Vector3 centerPos = Block.AdjacentHalfPositions[(int)EOrientation];
				
				Vector3 capsuleStart, capsuleEnd;
				capsuleStart = capsuleEnd = centerPos;
				switch (EOrientation)
				{
					case EOrientation.North:
					case EOrientation.South:
						// The capsule reaches 11.4 units each side of the centre (3.8 × 3), with
						// radius 0.8, and is swept 3 units along +z.
						capsuleStart = centerPos + Vector3.right * 3.8f * 3;
						capsuleEnd = centerPos + Vector3.left * 3.8f * 3;
					break;
					case EOrientation.East:
					case EOrientation.West:
						capsuleStart = centerPos + Vector3.up * 3.8f * 3;
						capsuleEnd = centerPos + Vector3.down * 3.8f * 3;
					break;
				}
				
				RaycastHit[] capsuleHits = Physics.CapsuleCastAll(capsuleStart, capsuleEnd, 0.8f, Vector3.forward, 3);

				Array.ForEach(capsuleHits, 
					          delegate(RaycastHit rh) 
				 	{ 
					GamePlayer adjacentGamePlayer = rh.transform.GetComponent<GamePlayer>();
					// Players already processed are skipped, and the set is emptied in OnDisable.
					if (adjacentGamePlayer && !HashSetProcessedPlayer.Contains(adjacentGamePlayer))
					{
						if (adjacentGamePlayer is LocalPlayer || adjacentGamePlayer is SinglePlayer)
						{
							if (adjacentGamePlayer.EPlayerRole == EPlayerRole.Champion || adjacentGamePlayer.EPlayerRole == EPlayerRole.Minion)
							{
								// Not recorded as processed, so later sweeps can still hit this
								// player.
								if (adjacentGamePlayer.IsUnbeatable)
								{
									return;
								}
								// At HP 1 the player dies and HP is zeroed only if Die succeeds;
								// at HP 2 it drops to 1.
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

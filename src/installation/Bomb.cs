/*
 * Activate shows a ready effect, waits as long as its longest particle system, then shows the
 * explosion and sets IsExploding for EruptionDuration (0.4 s). While exploding, Update sweeps a
 * capsule centred on Block.AdjacentHalfPositions for EOrientation. Each LocalPlayer or
 * SinglePlayer champion or minion it touches loses one HP and dies at zero. HashSetProcessedPlayer
 * limits this to one hit per player per activation, and OnDisable clears it and IsExploding. Block
 * and EOrientation must be set before Activate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using installation;
using Bot12Enum;
using manager;
using game_player;

namespace installation
{
	public class Bomb : Installation 
	{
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
		
		private float hitCheckElapsed = 0;
		
		private void Awake()
		{
			EruptionDuration = 0.4f;
			HashSetProcessedPlayer = new HashSet<GamePlayer>();
			
			IsExploding = false;
		}
		
		private void OnDisable()
		{
			IsExploding = false;
			HashSetProcessedPlayer.Clear();
		}
		
		private void Start()
		{
		}
		
		public void Activate()
		{
			GameObject objExplosionReadyEffects = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.ExplosionReadyEffect);
			objExplosionReadyEffects.transform.parent = this.transform; 
			objExplosionReadyEffects.transform.localPosition = Vector3.zero;
			manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objExplosionReadyEffects, EPrefabType.ExplosionReadyEffect, 3);
			
			// The systems are sorted by duration, longest first, so the explosion waits for
			// particlesReady[0], the longest ready effect.
			ParticleSystem[] particlesReady = objExplosionReadyEffects.GetComponentsInChildren<ParticleSystem>(true);
			Array.Sort(particlesReady, 
					   delegate(ParticleSystem p1, ParticleSystem p2) 
					   { 
					   	return p2.duration.CompareTo(p1.duration);
					   });
			StartCoroutine(CoDelayTask( 
				delegate
				{ 
					GameObject objExplosionEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject( EPrefabType.ExplosionEffect);
					objExplosionEffect.transform.parent = this.transform; 
					objExplosionEffect.transform.localPosition = Vector3.zero;
					objExplosionEffect.transform.localEulerAngles = Vector3.zero;
					manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objExplosionEffect, EPrefabType.ExplosionEffect, 3); 
					IsExploding = true;
					StartCoroutine(CoDelayTask( 
						delegate { IsExploding = false; }, EruptionDuration));
				}, particlesReady[0].duration));
		}
		
		private void Update()
		{
			if (IsExploding)
			{
				// A sweep runs only after about 0.03 s of frame time has built up, and the
				// sweeping frame adds no time. At 60 frames per second that is one sweep every
				// third frame, about eight in a 0.4 s eruption.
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
						// The capsule reaches 3.8 × 3 = 11.4 units each side of the centre, 22.8
						// in all: along x for North and South, along y for East and West. It has
						// radius 0.8 and is swept 3 units along +z.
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
					if (adjacentGamePlayer && !HashSetProcessedPlayer.Contains(adjacentGamePlayer))
					{
						if (adjacentGamePlayer is LocalPlayer || adjacentGamePlayer is SinglePlayer)
						{
							if (adjacentGamePlayer.EPlayerRole == EPlayerRole.Champion || adjacentGamePlayer.EPlayerRole == EPlayerRole.Minion)
							{
								// Unbeatable players are not added to the set, so a later sweep in
								// the same eruption can still hit them.
								if (adjacentGamePlayer.IsUnbeatable)
								{
									return;
								}
								
								// At HP 1 the player dies instead of dropping to 0, and HP is
								// zeroed only if Die succeeds; at HP 3 it drops to 2. Either way
								// the player is marked processed.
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

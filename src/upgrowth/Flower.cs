/*
 * A flower upgrowth that, once fully grown, brings its owner's dead minions back to life at the
 * flower's block. Awake fixes the growth tuning. GrowUp and Shrink keep the growth amount between
 * 0 and the maximum and pass the resulting level to the animator, and UpdateFlower hands a flower
 * to a new owner. Each frame, Update decides whether a delayed respawn coroutine should run, using
 * m_ieRespawnGamePlayer as the single handle, so at most one respawn waits per flower.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bot12Enum;

namespace upgrowth {
    /// <summary>
    /// 움직이는 개체를 부활시키는 기능을 지닌 꽃.
    /// </summary>
    public class Flower : Upgrowth {
        #region Fields.
        Animator m_animator;
        /// <summary>
        /// Handle of the pending respawn coroutine, or null when none is running. It is set when a
        /// coroutine starts and cleared when one finishes or is stopped.
        /// </summary>
        IEnumerator m_ieRespawnGamePlayer;
        #endregion

        #region Properties.
        /// <summary>
        /// 개체가 죽은 시점으로부터 부활하기까지의 대기 시간.
        /// </summary>
        public float RespawnWaitTime { get; set; }
        public Animator Animator { get { return m_animator; } }
        public Material Material {
            // Reads and writes the MeshRenderer's per-renderer material instance, so changes
            // affect only this flower.
            get { return GetComponent<MeshRenderer>().material; }
            set { GetComponent<MeshRenderer>().material = value; }
        }
        #endregion

        #region MonoBehaviour Methods.
        protected override void Awake() {
            base.Awake();
            m_animator = GetComponent<Animator>();
            // With these values, five GrowUp calls fill the flower from 0 to 100, Level runs from
            // 0 to 5 in steps of 20, and each respawn waits 14 seconds.
            CurrentGrowthAmount = 0f;
            MaxGrowthAmount = 100f;
            IncreseGrowthAmount = 20f;
            DecreseGrowthAmount = 8.4f;
            DivideGrowthAmount = 20f;
            RespawnWaitTime = 14f;
        }

        float tempTime = 0.0f;

        protected void Update() {
            if(tempTime < 2.0f)
                tempTime += Time.deltaTime;

            tempTime = 0;

            // When the user plays a LocalPlayer, only flowers owned by that user, matched by
            // Google player index, respawn minions.
            if(Game.UserGamePlayer is game_player.LocalPlayer) {
                if(GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex && IsFullGrown) {
                    if(m_ieRespawnGamePlayer == null) {
                        int curMinionCount = 0;
                        int maxMinionCount = 0;

                        // Counts all of the owner's minions, then those still alive; a respawn is
                        // scheduled only when at least one is dead.
                        foreach(game_player.GamePlayer gamePlayer in Game.DicDicGamePlayer[Game.UserGamePlayer.ParticipantID].Values) {
                            if(gamePlayer.EPlayerRole == EPlayerRole.Minion) {
                                ++maxMinionCount;
                            }
                        }

                        foreach(KeyValuePair<int, game_player.GamePlayer> kvp in Game.DicDicGamePlayer[Game.UserGamePlayer.ParticipantID]) {
                            game_player.GamePlayer gamePlayer = kvp.Value;

                            if(gamePlayer.EPlayerRole == EPlayerRole.Minion && !gamePlayer.IsDead) {
                                ++curMinionCount;
                            }
                        }

                        if(curMinionCount < maxMinionCount) {
                            m_ieRespawnGamePlayer = CoRespawnGamePlayer(RespawnWaitTime);
                            StartCoroutine(m_ieRespawnGamePlayer);
                        }
                    }
                } else {
                    // Losing ownership or full growth cancels a pending respawn before its wait
                    // ends.
                    if(m_ieRespawnGamePlayer != null) {
                        StopCoroutine(m_ieRespawnGamePlayer);
                        m_ieRespawnGamePlayer = null;
                    }
                }
            } else if(ChampionGamePlayer is game_player.SinglePlayer) {
                if(IsFullGrown) {
                    if(m_ieRespawnGamePlayer == null) {
                        int curMinionCount = 0;
                        int maxMinionCount = 0;

                        foreach(game_player.GamePlayer gamePlayer in Game.DicDicGamePlayer[ChampionGamePlayer.ParticipantID].Values) {
                            if(gamePlayer.EPlayerRole == EPlayerRole.Minion) {
                                ++maxMinionCount;
                            }
                        }

                        foreach(KeyValuePair<int, game_player.GamePlayer> kvp in Game.DicDicGamePlayer[ChampionGamePlayer.ParticipantID]) {
                            game_player.GamePlayer gamePlayer = kvp.Value;

                            if(gamePlayer.EPlayerRole == EPlayerRole.Minion && !gamePlayer.IsDead) {
                                ++curMinionCount;
                            }
                        }

                        if(curMinionCount < maxMinionCount) {
                            m_ieRespawnGamePlayer = CoRespawnSinglePlayer(RespawnWaitTime);
                            StartCoroutine(m_ieRespawnGamePlayer);
                        }
                    }
                } else {
                    if(m_ieRespawnGamePlayer != null) {
                        StopCoroutine(m_ieRespawnGamePlayer);
                        m_ieRespawnGamePlayer = null;
                    }
                }
            }
        }
        #endregion

        #region Public Methods.
        public override void GrowUp() {
            if(!IsFullGrown) {
                // Clamps at MaxGrowthAmount (for example, 90 plus 20 gives 100), then pushes the
                // rounded level to the animator's I_Level parameter.
                CurrentGrowthAmount = Mathf.Min(CurrentGrowthAmount + IncreseGrowthAmount, MaxGrowthAmount);
                m_animator.SetInteger("I_Level", Level);
            }
        }

        public override void Shrink() {
            if(!IsMinimumGrown) {
                // Clamps at zero. One shrink from 100 gives 91.6, which still rounds to level 5.
                CurrentGrowthAmount = Mathf.Max(CurrentGrowthAmount - DecreseGrowthAmount, 0f);
                m_animator.SetInteger("I_Level", Level);
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Hands a flower to the participant at ownerGooglePlayerIndex in the sorted participant
        /// list; that participant's player stored under key 0 becomes the new champion. The index
        /// must also be valid for PrefabManager's flower materials and effect pool.
        /// </summary>
        public static void UpdateFlower(Flower flower, int ownerGooglePlayerIndex, float growthAmount) {
            game_player.GamePlayer originChampionGamePlayer = flower.ChampionGamePlayer;
            game_player.GamePlayer newChampionGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[ownerGooglePlayerIndex]][0];

            // Moves the flower from the old champion's shared set to the new one's, so only the
            // new champion's set keeps it.
            originChampionGamePlayer.SharedHashSetFlower.Remove(flower);

            flower.ChampionGamePlayer = newChampionGamePlayer;
            flower.GooglePlayerIndex = ownerGooglePlayerIndex;
            flower.Material = manager.PrefabManager.Instance.MatFlowers[ownerGooglePlayerIndex];
            newChampionGamePlayer.SharedHashSetFlower.Add(flower);

            // The received growth amount is applied directly, without the clamping that GrowUp and
            // Shrink use.
            flower.CurrentGrowthAmount = growthAmount;
            flower.Animator.SetInteger("I_Level", flower.Level);

            flower.Block.FlowerUpdated(flower);

            // Plays a pooled change effect on the block, placed one unit along negative z from the
            // block's position, and returns it to the pool after 3 seconds.
            GameObject blockChangeEffect = manager.PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, ownerGooglePlayerIndex);
            blockChangeEffect.transform.parent = flower.Block.transform;
            blockChangeEffect.transform.position = flower.Block.transform.position + Vector3.back;
            manager.PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(blockChangeEffect, EPrefabType.BlockChangeEffect, ownerGooglePlayerIndex, 3f);
        }
        #endregion

        #region Private Methods.
        /// <summary>
        /// 대기 시간 후 꽃에게 소유자를 위한, 죽은 개체를 부활시키도록 한다.
        /// </summary>
        IEnumerator CoRespawnGamePlayer(float waitTime) {
            yield return new WaitForSeconds(waitTime);

            // Ownership is checked again after the wait. If the flower has changed hands, nothing
            // respawns, but the handle is still cleared below.
            if(this.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex) {
                List<game_player.GamePlayer> listDeadPlayer = new List<game_player.GamePlayer>();

                foreach(KeyValuePair<int, game_player.GamePlayer> kvp in Game.DicDicGamePlayer[Game.UserGamePlayer.ParticipantID]) {
                    game_player.GamePlayer gamePlayer = kvp.Value;

                    if(gamePlayer.EPlayerRole == EPlayerRole.Minion && gamePlayer.IsDead) {
                        listDeadPlayer.Add(gamePlayer);
                    }
                }

                EActionResult actionResult = EActionResult.Failure;
                // Tries dead minions in dictionary enumeration order, facing North at this
                // flower's block, and stops at the first successful respawn, so at most one minion
                // returns per cycle.
                foreach(game_player.GamePlayer gp in listDeadPlayer) {
                    actionResult = gp.Respawn(Block, EOrientation.North);
                    if(actionResult == EActionResult.Success) {
                        break;
                    }
                }
            }

            // 부활 완료.
            m_ieRespawnGamePlayer = null;
        }

        /// <summary>
        /// Performs the same respawn as CoRespawnGamePlayer for the champion's minions, without the
        /// ownership check after the wait.
        /// </summary>
        IEnumerator CoRespawnSinglePlayer(float waitTime) {
            yield return new WaitForSeconds(waitTime);

            List<game_player.GamePlayer> listDeadPlayer = new List<game_player.GamePlayer>();

            foreach(KeyValuePair<int, game_player.GamePlayer> kvp in Game.DicDicGamePlayer[ChampionGamePlayer.ParticipantID]) {
                game_player.GamePlayer gamePlayer = kvp.Value;

                if(gamePlayer.EPlayerRole == EPlayerRole.Minion && gamePlayer.IsDead) {
                    listDeadPlayer.Add(gamePlayer);
                }
            }

            EActionResult actionResult = EActionResult.Failure;
            foreach(game_player.GamePlayer gp in listDeadPlayer) {
                actionResult = gp.Respawn(Block, EOrientation.North);
                if(actionResult == EActionResult.Success) {
                    break;
                }
            }

            // 부활 완료.
            m_ieRespawnGamePlayer = null;
        }
        #endregion
    }
}

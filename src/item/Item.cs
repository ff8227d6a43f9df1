/*
 * A pickup placed at its parent's origin, which hides itself while consumed and reappears after a
 * delay. On Start it registers itself in Game.DicItem under ItemID, then either shows at once or
 * stays hidden until Respawn runs after AppearanceDelay. When a non-monster player touches it, the
 * contact is queued if the player is turning or jumping; otherwise, if orientations match, the
 * item is gained directly or, for a LocalPlayer whose GooglePlayerIndex is not 0, requested
 * through TryGainingItem. ItemConsumed hides it, and the GooglePlayerIndex-0 LocalPlayer or a
 * SinglePlayer schedules Respawn, which on that index-0 player also sends an ItemGenerationData
 * message.
 */
using block;
using Bot12Enum;
using System;
using System.Collections;
using game_player;
using UnityEngine;
using network;
using manager;

namespace item
{

    public class Item : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the integer value of EOrientation, so that value must be 0 to 3 or Start
        /// throws; for example, value 1 gives (0, 90, 0).
        /// </summary>
        public static readonly Vector3[] LocalEulers = new Vector3[]
        {
            new Vector3(270, 90, 0), new Vector3(0, 90, 0), new Vector3(90, 90, 0), new Vector3(180, 90, 0)
        };

        public Block Block { get; set; }
        public int ItemID { get; set; }
        public ItemMetaData ItemMetaData { get; set; }
        public EItemType EItemType { get { return ItemMetaData.EItemType; } }
        public EOrientation EOrientation { get { return ItemMetaData.EOrientation; } }
        public float AppearanceDelay { get { return ItemMetaData.AppearanceDelay; } }
        public float GenerationCycle { get { return ItemMetaData.GenerationCycle; } }
        public string OccupantGoogleID { get; set; }
        public int OccupantGamePlayerID { get; set; }

        public bool IsConsumed { get; protected set; }
        public bool IsWaitingForConsumption { get; set; }
        public bool IsWaitingForResponse { get; set; }

        protected Renderer[] m_renderers;
        protected Collider[] m_colliders;
        
        /// <summary>
        /// Caches renderers and colliders, including inactive children, so every show and hide
        /// toggles the same full set.
        /// </summary>
        protected virtual void Awake()
        {
            m_renderers = GetComponentsInChildren<Renderer>(true);
            m_colliders = GetComponentsInChildren<Collider>(true);
        }

        protected virtual void Start()
        {
            Game.DicItem.Add(ItemID, this);

            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = LocalEulers[(int)EOrientation];

            if (AppearanceDelay > 0.0f)
            {
                // Renderers and colliders are disabled together, so no trigger can fire until
                // Respawn re-enables them.
                Array.ForEach(m_renderers, r => r.enabled = false);
                Array.ForEach(m_colliders, c => c.enabled = false);

                StartCoroutine(CoDelayTask(() => { Respawn(); }, AppearanceDelay));
            }
            else
            {
                Array.ForEach(m_renderers, r => r.enabled = true);
                Array.ForEach(m_colliders, c => c.enabled = true);

                IsConsumed = false;
                IsWaitingForConsumption = false;
                IsWaitingForResponse = false;
            }
        }


        private void OnTriggerEnter(Collider other)
        {
            GamePlayer gamePlayer;

            // gamePlayer와 충돌 체크.
            if ((gamePlayer = other.GetComponent<GamePlayer>()) && gamePlayer.EPlayerRole != EPlayerRole.Monster)
            {
                if (gamePlayer is LocalPlayer)
                {
                    // Contact during a turn or jump is not dropped; it is appended to the player's
                    // LinkedListItemGained instead.
                    if (gamePlayer.IsTurning || gamePlayer.IsJumping)
                    {
                        gamePlayer.LinkedListItemGained.AddLast(this);
                    }
                    else if (gamePlayer.EOrientation == EOrientation)
                    {
                        // LocalGamePlayer가 방장일 경우
                        if (gamePlayer.GooglePlayerIndex == 0)
                        {
                            gamePlayer.GainItem(this);
                        }
                        else
                        {
                            // LocalGamePlayer가 방장이 아닐 경우: 서버에 아이템 먹어도 되는지 요청.
                            ((LocalPlayer)gamePlayer).TryGainingItem(this);
                        }
                    }
                }
                else if (gamePlayer is SinglePlayer)
                {
                    // SinglePlayer의 턴 또는 점프 중이면 큐에 추가
                    if (gamePlayer.IsTurning || gamePlayer.IsJumping)
                    {
                        gamePlayer.LinkedListItemGained.AddLast(this);
                    }
                    else if (gamePlayer.EOrientation == EOrientation)
                    {
                        gamePlayer.GainItem(this);
                    }
                }
            }
        }

        /// <summary>
        /// The IsConsumed guard makes repeated calls harmless, so one pickup hides the item and
        /// schedules at most one respawn.
        /// </summary>
        public void ItemConsumed(GamePlayer gamePlayer)
        {
            if (IsConsumed == false)
            {
                Consumed();


                // Respawn is scheduled only on the GooglePlayerIndex-0 LocalPlayer or when a
                // SinglePlayer consumed the item; in other cases no respawn is scheduled here.
                if (Game.UserGamePlayer is LocalPlayer && Game.UserGamePlayer.GooglePlayerIndex == 0)
                {
                    StartCoroutine(CoDelayTask(() => { Respawn(); }, GenerationCycle));
                }
                else if (gamePlayer is SinglePlayer)
                {
                    StartCoroutine(CoDelayTask(() => { Respawn(); }, GenerationCycle));
                }
            }
        }

        /// <summary>
        /// OccupantGamePlayerID is set to -1 to mean no occupant.
        /// </summary>
        public virtual void Consumed()
        {
            IsConsumed = true;
            OccupantGoogleID = null;
            OccupantGamePlayerID = -1;

            Array.ForEach(m_renderers, r => r.enabled = false);
            Array.ForEach(m_colliders, c => c.enabled = false);
        }

        public virtual void Respawn()
        {
            // Only the GooglePlayerIndex-0 LocalPlayer sends ItemGenerationData, a pooled payload
            // carrying only ItemID, with false as SendData's second argument.
            if (Game.UserGamePlayer is LocalPlayer && Game.UserGamePlayer.GooglePlayerIndex == 0)
            {
                ItemGenerationData data = NetworkDataPool.Instance.GetPayload<ItemGenerationData>();
                
                data.ItemID = ItemID;
                PlayServiceManager.Instance.SendData<ItemGenerationData>(data, false);
            }

            Array.ForEach(m_renderers, r => r.enabled = true);
            Array.ForEach(m_colliders, c => c.enabled = true);

            IsConsumed = false;
            IsWaitingForConsumption = false;
            IsWaitingForResponse = false;

            OccupantGoogleID = null;
            OccupantGamePlayerID = -1;

        }

        /// <summary>
        /// With waitTime 0 or less there is no yield, so the action runs during the StartCoroutine
        /// call itself.
        /// </summary>
        protected IEnumerator CoDelayTask(Action action, float waitTime)
        {
            if (waitTime > 0.0f)
            {
                yield return new WaitForSeconds(waitTime);
            }

            action();
        }
    }
}

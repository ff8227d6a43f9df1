/*
 * Places a facility on its parent block and hands local players into it when they touch it. Start
 * snaps it to the block origin and turns it by LocalEulers for the orientation in its metadata,
 * which must be assigned before Start runs. OnTriggerEnter queues the facility on a local player
 * who is turning or jumping. Otherwise the player enters it only when facing the facility's
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

using Bot12Enum;

using game_player;
using upgrowth;

using block;
using Newtonsoft.Json;

namespace facility
{
    public class Facility : MonoBehaviour
    {
        /// <summary>
        /// Indexed by EOrientation, one 90 degree step about x per side; an index of 4 or more
        /// falls outside the array.
        /// </summary>
        public static readonly Vector3[] LocalEulers = new Vector3[]
        {
            new Vector3(90, 90, 0),
            new Vector3(180, 90, 0),
            new Vector3(270, 90, 0),
            new Vector3(0, 90, 0)
        };

        public int FacilityID;
        public Block Block;

        public FacilityMetaData FacilityMetaData { get; set; }

        /// <summary>
        /// Both this property and EOrientation read FacilityMetaData, so they throw
        /// NullReferenceException until it is assigned.
        /// </summary>
        public EFacilityType EFacilityType
        {
            get
            {
                return FacilityMetaData.EFacilityType;
            }
        }

        public EOrientation EOrientation
        {
            get
            {
                return FacilityMetaData.EOrientation;
            }
        }

        protected Renderer[] m_renderers;
        protected Collider[] m_colliders;

        void Awake()
        {
            // The true argument includes inactive children.
            m_renderers = GetComponentsInChildren<Renderer>(true);
            m_colliders = GetComponentsInChildren<Collider>(true);
        }

        // Use this for initialization
        void Start()
        {
            transform.localPosition = Vector3.zero;

            transform.localEulerAngles = LocalEulers[(int)EOrientation];
        }

        void OnTriggerEnter(Collider other)
        {
            GamePlayer otherGamePlayer = other.GetComponent<GamePlayer>();
            if (otherGamePlayer && otherGamePlayer is LocalPlayer)
            {
                if (otherGamePlayer.IsTurning || otherGamePlayer.IsJumping)
                {
                    // During a turn or jump the facility is queued on the player instead of
                    // entered.
                    otherGamePlayer.LinkedListFacilityEntered.AddLast(this);
                    return;
                }
                else
                {
                    // A player facing another way neither enters nor queues the facility.
                    if (otherGamePlayer.EOrientation == EOrientation)
                    {
                        otherGamePlayer.EnterFacility(this);
                        return;
                    }
                }
            }
        }


        #region Delay Task
        protected IEnumerator CoDelayTask(Action action, float waitTime)
        {
            if (waitTime > 0f)
            {
                yield return new WaitForSeconds(waitTime);
            }

            action();
        }
        #endregion Delay Task
    }
}

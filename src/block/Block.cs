/*
 * Represents one map cell as a Unity component: its grid X and Y, how it may rotate, starting-slot
 * data, its neighbours, and the items, facilities, flowers and players on it. Awake allocates the
 * collections and gathers each child object whose name starts with Block as a visual variant.
 * Start turns the two inspector JSON strings into pooled item and facility objects parented to the
 * cell. Rotate animates a 90 degree turn, notifies local players on the cell and empties the
 * per-side player sets, with IsRotating blocking overlapping turns. The flower methods switch the
 * visual to the variant that matches a flower's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

using Bot12Enum;

using item;
using facility;
using game_player;
using upgrowth;
using manager;

using Newtonsoft.Json;

namespace block
{
    /// <summary>
    /// Shape of one entry in ItemMetaDataJson; StringEnumConverter reads and writes the enums by
    /// name, not by number.
    /// </summary>
    public class ItemMetaData
    {
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EItemType EItemType { get; set; }

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EOrientation EOrientation { get; set; }

        public float AppearanceDelay { get; set; }
        public float GenerationCycle { get; set; }
    }

    /// <summary>
    /// Shape of one entry in FacilityMetaDataJson, with its enums also stored by name.
    /// </summary>
    public class FacilityMetaData
    {
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EFacilityType EFacilityType { get; set; }
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EOrientation EOrientation { get; set; }
    }

    public class Block : MonoBehaviour
    {
        public AnimationCurve RotationCurve;

        /// <summary>
        /// Grid coordinates; MonsterController steps by their differences and Start builds item IDs
        /// from them.
        /// </summary>
        public int X;
        public int Y;

        /// <summary>
        /// Read by MonsterController to choose a turn direction and by FlowerRemoved to choose
        /// which rotatable visual to show.
        /// </summary>
        public ERotatablity ERotatablity;
        public EJumpability EJumpability;

        public bool IsStartingBlock;
        public int StartingGooglePlayerIndex;
        public int StartingBlockOrder;
        public bool IsMosterStartingBlock;
        public int StartingMonsterGooglePlayerIndex;
        public int StartingMonsterBlockOrder;

        /// <summary>
        /// JSON arrays of ItemMetaData and FacilityMetaData, parsed once in Start.
        /// </summary>
        [HideInInspector]
        public string ItemMetaDataJson;
        [HideInInspector]
        public string FacilityMetaDataJson;

        public HashSet<Item> HashSetItem { get; set; }
        public HashSet<Facility> HashSetFacility { get; set; }

        /// <summary>
        /// Indexed by GooglePlayerIndex; each P-numbered array is further indexed by an EOrderType
        /// value in FlowerFullGrown and OrderReceived.
        /// </summary>
        public GameObject[] ObjFlowerGrowingBlocks;
        public GameObject[] ObjP1FlowerFullGrownBlocks;
        public GameObject[] ObjP2FlowerFullGrownBlocks;
        public GameObject[] ObjP3FlowerFullGrownBlocks;
        public GameObject[] ObjP4FlowerFullGrownBlocks;
        public GameObject ObjClockwiseRotatableBlock;
        public GameObject ObjAntiClockwiseRotatableBlock;

        // Referene
        public Block[] AdjacentBlocks = new Block[(int)EOrientation.Count]; // up right down left
        /// <summary>
        /// Indexed by EOrientation like AdjacentBlocks; MonsterController centres its capsule casts
        /// on the entry for the way the player faces.
        /// </summary>
        public Vector3[] AdjacentHalfPositions = new Vector3[(int)EOrientation.Count]; // up right down left
        public Vector3[] PlayerPositions = new Vector3[(int)EOrientation.Count]; // up right down left

        public List<Upgrowth> ListUpgrowth { get; set; }
        /// <summary>
        /// One set per EOrientation side; Rotate notifies the local players in every set and then
        /// clears them all.
        /// </summary>
        public HashSet<GamePlayer>[] GamePlayerSets { get; set; }   // up right down left

        public HashSet<GamePlayer> HashSetOccupantWithMovement { get; set; }
        public HashSet<GamePlayer> HashSetOccupantWithAction { get; set; }

        public float RotationTime { get; set; }
        public float RotationPostWaitTime { get; set; }
        public float RotationPreWaitTime { get; set; }
        /// <summary>
        /// True from a Rotate call until RotationTime + RotationPostWaitTime later; while it is
        /// set, Rotate returns Running.
        /// </summary>
        public bool IsRotating { get; set; }

        public List<GameObject[]> ListFlowerFullGrownBlock { get; set; }
        /// <summary>
        /// Every child object whose name starts with Block, collected in Awake; the flower methods
        /// switch these on and off.
        /// </summary>
        public GameObject[] AllBlocks { get; set; }

        public float MinionGeneationTime { get; set; }

        void Awake()
        {
            // Items
            HashSetItem = new HashSet<Item>();

            // Facility
            HashSetFacility = new HashSet<Facility>();

            // Game Players Set including outer directions
            ListUpgrowth = new List<Upgrowth>();
            // Each side gets its own empty set, so Rotate can walk all of them without null
            // checks.
            GamePlayerSets = new HashSet<GamePlayer>[(int)EOrientation.Count];
            for (int n = 0; n < (int)EOrientation.Count; n++)
            {
                GamePlayerSets[n] = new HashSet<GamePlayer>();
            }

            // Rotation 
            RotationTime = 0.4f;
            // The animation lasts 0.4 s and the post wait adds 0.1 s, so the block refuses a new
            // rotation for 0.5 s.
            RotationPostWaitTime = 0.1f;
            RotationPreWaitTime = 0.1f;

            ListFlowerFullGrownBlock = new List<GameObject[]>();
            // The order puts P1 at index 0 through P4 at index 3, matching the GooglePlayerIndex
            // lookups in FlowerFullGrown and OrderReceived.
            ListFlowerFullGrownBlock.Add(ObjP1FlowerFullGrownBlocks);
            ListFlowerFullGrownBlock.Add(ObjP2FlowerFullGrownBlocks);
            ListFlowerFullGrownBlock.Add(ObjP3FlowerFullGrownBlocks);
            ListFlowerFullGrownBlock.Add(ObjP4FlowerFullGrownBlocks);

            HashSetOccupantWithMovement = new HashSet<GamePlayer>();
            HashSetOccupantWithAction = new HashSet<GamePlayer>();

            // The true argument includes inactive children, so hidden variants are collected too;
            // the result also holds this object's own transform.
            Transform[] trfs = GetComponentsInChildren<Transform>(true);
            if (trfs != null)
            {
                Transform[] trfChildBlocks = Array.FindAll(trfs, trf =>
                {
                    // The name test drops any transform named exactly like this block, which
                    // removes the block's own transform.
                    return trf.name.StartsWith("Block") && !trf.name.Equals(transform.name);
                });

                AllBlocks = Array.ConvertAll(trfChildBlocks, trf =>
                {
                    return trf.gameObject;
                });
            }

            MinionGeneationTime = 10;
        }

        void Start()
        {
            //item meta data processing
            List<ItemMetaData> ListItemMetaData = JsonConvert.DeserializeObject<List<ItemMetaData>>(ItemMetaDataJson);
            // JSON that parses to null leaves HashSetItem empty.
            if (ListItemMetaData != null)
            {
                int loopCount = 0;
                foreach (ItemMetaData itemMetaData in ListItemMetaData)
                {
                    // Objects come from the shared pool by type and are parented here so they move
                    // and rotate with the block.
                    GameObject objItem = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.Item, itemMetaData.EItemType);
                    objItem.transform.parent = transform;

                    Item item = null;

                    // Red and blue energy packs get their own subclasses; any other item type gets
                    // the base Item component.
                    switch (itemMetaData.EItemType)
                    {
                        case EItemType.EnegyPackRed:
                            item = objItem.AddComponent<EnegyPackRed>();
                            break;
                        case EItemType.EnegyPackBlue:
                            item = objItem.AddComponent<EnegyPackBlue>();
                            break;
                        default:
                            item = objItem.AddComponent<Item>();
                            break;
                    }

                    // The ID combines position and order. X = 3, Y = 5 and the third item
                    // (loopCount 2) give 3,005,002. IDs stay distinct across blocks only while Y
                    // is below 1000 and a block has fewer than 1000 items.
                    item.ItemID = X * 1000000 + Y * 1000 + (loopCount++);
                    item.Block = this;
                    item.ItemMetaData = itemMetaData;

                    HashSetItem.Add(item);
                }
            }

            //facility meta data processing
            List<FacilityMetaData> ListFacilityMetaData = JsonConvert.DeserializeObject<List<FacilityMetaData>>(FacilityMetaDataJson);
            if (ListFacilityMetaData != null)
            {
                int loopCount = 0;
                foreach (FacilityMetaData facilityMetaData in ListFacilityMetaData)
                {
                    GameObject objFacility = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.Facility, facilityMetaData.EFacilityType);
                    objFacility.transform.parent = transform;

                    Facility facility = objFacility.AddComponent<Facility>();
                    // Facility IDs restart at 0 on each block, so they are unique only within this
                    // block.
                    facility.FacilityID = (loopCount++);
                    facility.Block = this;
                    facility.FacilityMetaData = facilityMetaData;

                    HashSetFacility.Add(facility);
                }
            }
        }

        void Update()
        {
        }

        #region 블럭 회전
        public EActionResult Rotate(ERotationalOrientation eRotOrientation, Player exceptPlayer = null)   //except for your action result
        {
            // A second call during a rotation has no effect and reports Running.
            if (IsRotating)
            {
                return EActionResult.Running;
            }

            IsRotating = true;
            StartCoroutine(CoRotationAnimation(eRotOrientation));

            for (int n = 0; n < (int)EOrientation.Count; n++)
            {
                foreach (GamePlayer nearPlayer in GamePlayerSets[n])
                {
                    // exceptPlayer is skipped, and players that are not LocalPlayer are never
                    // notified, yet all of them are removed by the Clear below.
                    if (!nearPlayer.Equals(exceptPlayer))
                    {
                        if (nearPlayer is LocalPlayer)
                        {
                            nearPlayer.Turned(this, eRotOrientation);
                        }
                    }
                }

                GamePlayerSets[n].Clear();
            }

            // The lock is released by a separate delayed task, 0.1 s after the 0.4 s animation
            // would end.
            StartCoroutine(CoDelayTask(delegate
            {
                //rotate complete.
                IsRotating = false;
            }, RotationTime + RotationPostWaitTime));

            return EActionResult.Success;
        }

        /// <summary>
        /// Turns the block 90 degrees about its local z axis over RotationTime seconds, with the
        /// easing taken from RotationCurve.
        /// </summary>
        IEnumerator CoRotationAnimation(ERotationalOrientation eRotOrientation)
        {
            Quaternion preQt = transform.rotation;
            float deltaAngle = 0f;

            if (eRotOrientation == ERotationalOrientation.Clockwise)
            {
                // Clockwise is a negative z angle; any other direction, such as Count, leaves
                // deltaAngle at 0 and the block does not visibly turn.
                deltaAngle = -90f;
            }
            else if (eRotOrientation == ERotationalOrientation.Anticlockwise)
            {
                deltaAngle = 90f;
            }

            // Multiplying on the right applies the turn about the block's own z axis.
            Quaternion nextQt = preQt * Quaternion.Euler(0, 0, deltaAngle);
            float tempTime = 0f;

            while (tempTime <= RotationTime)
            {
                // Time is added before progress is computed, so the last frame evaluates the curve
                // past 1; Quaternion.Slerp clamps its t to the 0..1 range.
                tempTime += Time.deltaTime;
                float progress = tempTime / RotationTime;

                transform.rotation = Quaternion.Slerp(preQt, nextQt, RotationCurve.Evaluate(progress));

                yield return null;
            }
        }
        #endregion

        /// <summary>
        /// Spawns the flower for the given player's index and places it 1.3 units along +z from the
        /// block centre. It registers the flower on the block and in the player's shared flower
        /// set, then switches the visual. A pooled change effect is also shown and goes back to the
        /// pool after 3 s.
        /// </summary>
        public Flower PlantFlower(GamePlayer gamePlayer)
        {
            GameObject objFlower = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.Flower, gamePlayer.GooglePlayerIndex);
            objFlower.transform.parent = transform;
            objFlower.transform.position = transform.position + Vector3.forward * 1.3f;

            Flower flower = objFlower.AddComponent<Flower>();
            flower.ChampionGamePlayer = gamePlayer;
            flower.GooglePlayerIndex = gamePlayer.GooglePlayerIndex;
            flower.Block = this;
            flower.EUpgrowthType = EUpgrowthType.Flower;

            ListUpgrowth.Add(flower);
            gamePlayer.SharedHashSetFlower.Add(flower);

            FlowerPlanted(flower);

            GameObject objBlockChangeEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, gamePlayer.GooglePlayerIndex);
            objBlockChangeEffect.transform.parent = transform;
            objBlockChangeEffect.transform.position = transform.position + Vector3.back;
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objBlockChangeEffect, EPrefabType.BlockChangeEffect, gamePlayer.GooglePlayerIndex, 3f);

            return flower;
        }

        #region Update Flower Status
        /// <summary>
        /// Each flower visual method turns on the one child equal to the chosen object and turns
        /// off all others; a chosen object missing from AllBlocks leaves every child off.
        /// </summary>
        public void FlowerPlanted(Flower flower)
        {
            Array.ForEach(AllBlocks, objBlock =>
            {
                if (objBlock.Equals(ObjFlowerGrowingBlocks[flower.GooglePlayerIndex]))
                {
                    objBlock.SetActive(true);
                }
                else
                {
                    objBlock.SetActive(false);
                }
            });
        }

        /// <summary>
        /// After a removal the rotatable visual of this block's ERotatablity is shown, the
        /// clockwise one unless it turns anticlockwise.
        /// </summary>
        public void FlowerRemoved(Flower flower)
        {
            Array.ForEach(AllBlocks, objBlock =>
            {
                if (objBlock.Equals(ERotatablity == ERotatablity.AntiClockwiseRotatable ? ObjAntiClockwiseRotatableBlock : ObjClockwiseRotatableBlock))
                {
                    objBlock.SetActive(true);
                }
                else
                {
                    objBlock.SetActive(false);
                }
            });
        }

        public void FlowerFullGrown(Flower flower)
        {
            Array.ForEach(AllBlocks, objBlock =>
            {
                // Picks the fully grown variant by the flower's player index and its champion's
                // current SharedEOrderType.
                if (objBlock.Equals(ListFlowerFullGrownBlock[flower.GooglePlayerIndex][(int)flower.ChampionGamePlayer.SharedEOrderType]))
                {
                    objBlock.SetActive(true);
                }
                else
                {
                    objBlock.SetActive(false);
                }
            });
        }

        public void FlowerReduced(Flower flower)
        {
            Array.ForEach(AllBlocks, objBlock =>
            {
                if (objBlock.Equals(ObjFlowerGrowingBlocks[flower.GooglePlayerIndex]))
                {
                    objBlock.SetActive(true);
                }
                else
                {
                    objBlock.SetActive(false);
                }
            });
        }

        public void FlowerUpdated(Flower flower)
        {
            // Full growth defers to FlowerFullGrown; otherwise the growing variant for the
            // flower's player is shown, as in FlowerPlanted.
            if (flower.IsFullGrown)
            {
                FlowerFullGrown(flower);
            }
            else
            {
                Array.ForEach(AllBlocks, objBlock =>
                {
                    if (objBlock.Equals(ObjFlowerGrowingBlocks[flower.GooglePlayerIndex]))
                    {
                        objBlock.SetActive(true);
                    }
                    else
                    {
                        objBlock.SetActive(false);
                    }
                });
            }
        }

        public void OrderReceived(GamePlayer commander, EOrderType eOrderType)
        {
            Array.ForEach(AllBlocks, objBlock =>
            {
                // Shows the commander's fully grown variant for the commander's current
                // SharedEOrderType.
                if (objBlock.Equals(ListFlowerFullGrownBlock[commander.GooglePlayerIndex][(int)commander.SharedEOrderType]))
                {
                    objBlock.SetActive(true);
                }
                else
                {
                    objBlock.SetActive(false);
                }
            });
        }
        #endregion Update Flower Status

        #region Delay Task
        protected IEnumerator CoDelayTask(Action action, float waitTime)
        {
            // A waitTime of zero or less runs the action within the StartCoroutine call itself,
            // since the coroutine reaches action() before any yield.
            if (waitTime > 0f)
            {
                yield return new WaitForSeconds(waitTime);
            }

            action();
        }
        #endregion Delay Task
    }
}

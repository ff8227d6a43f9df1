/*
 * Controls one player piece on a grid of blocks: it checks and runs moves, death and respawn, and
 * timed actions such as bombs, flower care, orders and slams. A player's place is kept twice, in
 * CurrentBlock plus EOrientation and in the block's GamePlayerSets slot for that orientation, and
 * each move takes the player out of one slot and later adds them to another. Jump, Turn and the
 * timed actions set a busy flag and then schedule stages through CoDelayTask. Each stage's
 * IEnumerator is registered in DicActionReset with a cleanup callback, and the stage removes its
 * own entry when it runs. Die stops every still-registered stage and runs its cleanup, so an
 * interrupted action gives back block occupancy and flags. Gained energy packs form a first-in,
 * first-out queue of item types, mirrored by pooled icon objects in the same order.
 */
using block;
using Bot12Enum;
using facility;
using installation;
using manager;
using System;
using System.Collections;
using System.Collections.Generic;
using upgrowth;
using UnityEngine;

namespace game_player
{
    public class GamePlayer : MonoBehaviour
    {
        /// <summary>
        /// Indexed by (int)EOrientation. Index 0 is unrotated, and each following entry turns the
        /// player a further quarter turn about z (270 is -90). The orientations used with it are
        /// North, East, South and West, and the turn code below also treats clockwise as -90
        /// degrees.
        /// </summary>
        public static readonly Vector3[] PlayerEulerAngles = new Vector3[]
        {
            new Vector3(0f, 0f, 0f),
            new Vector3(0f, 0f, 270f),
            new Vector3(0f, 0f, 180f),
            new Vector3(0f, 0f, 90f)
        };

        /// <summary>
        /// Offset from the player's feet to the body centre. Die and item effects and bombs are
        /// placed here rather than at the transform origin.
        /// </summary>
        public static readonly Vector3 PlayerCenterLocalPos = new Vector3(0, 0.8f, 0f);

        /// <summary>
        /// Runs from 0 to 1 over one time unit, with zero tangents at both ends, so jump progress
        /// eases in at take-off and eases out at landing instead of moving at constant speed.
        /// </summary>
        public static readonly AnimationCurve JumpAnimationCurve = new AnimationCurve
        {
            keys = new Keyframe[]
            {
               new Keyframe { time = 0, value = 0, inTangent = 0, outTangent = 0, tangentMode = 0 },
               new Keyframe { time = 1, value = 1, inTangent = 0, outTangent = 0, tangentMode = 0 }
            }
        };

        /// <summary>
        /// Cleanup used for a stage that has nothing to undo: if Die cancels it, the only effect is
        /// a log line.
        /// </summary>
        public static readonly Action DefaultRest = () => { Debug.Log("Action Canceled."); };

        /// <summary>
        /// Die moves a dead player here, 1e8 units out on every axis, so the body leaves the play
        /// area without being deactivated.
        /// </summary>
        protected Vector3 VeryFarPos = Vector3.one * 1e+08f;

        public int GamePlayerID { get; set; }
        public string ParticipantID { get; set; }
        public string GooglePlayerID { get; set; }
        public int GooglePlayerIndex { get; set; }
        /// <summary>
        /// Null while a jump is in flight (Jump clears it at take-off) and after Die; Respawn sets
        /// it again.
        /// </summary>
        public Block CurrentBlock { get; set; }
        public EPlayerRole EPlayerRole { get; set; }
        public EOrientation EOrientation { get; set; }

        public bool IsJumping { get; set; }
        public bool IsTurning { get; set; }
        /// <summary>
        /// Life cycle: Die sets IsDying, and DieTime later it becomes IsDead. Respawn sets
        /// IsRespawning, and RespawnTime later it clears both IsRespawning and IsDead.
        /// </summary>
        public bool IsRespawning { get; set; }
        public bool IsDying { get; set; }
        public bool IsDead { get; set; }

        /// <summary>
        /// Durations in seconds. Awake sets the death, respawn and action times, and Start sets the
        /// move timings according to EPlayerRole.
        /// </summary>
        public float RespawnTime { get; set; }
        public float DieTime { get; set; }
        public float JumpingTime { get; set; }
        public float JumpPostWaitTime { get; set; }
        public float JumpPreWaitTime { get; set; }
        public float TurningTime { get; set; }
        public float TurningPostWaitTime { get; set; }
        public float TurningPreWaitTime { get; set; }

        public bool IsInstallingBomb { get; set; }
        public float InstallingBombTime { get; set; }
        public bool IsPlantingFlower { get; set; }
        public float PlantingFlowerTime { get; set; }
        public bool IsRaisingFlower { get; set; }
        public float RaisingFlowerTime { get; set; }
        public bool IsReducingFlower { get; set; }
        public float ReducingFlowerTime { get; set; }
        public bool IsGivingOrder { get; set; }
        public float GivingOrderTime { get; set; }
        public bool IsSeismicSlamming { get; set; }
        public float SeismicSlammingTime { get; set; }

        /// <summary>
        /// Set only for a Champion on Respawn and cleared UnbeatableTime later; no method in this
        /// class reads it.
        /// </summary>
        public bool IsUnbeatable { get; set; }
        public float UnbeatableTime { get; set; }

        /// <summary>
        /// This class only reads and clears these two lists, when a jump or turn lands. An entry is
        /// applied only if the block the player is on still holds that item or facility at that
        /// moment.
        /// </summary>
        public LinkedList<Facility> LinkedListFacilityEntered { get; set; }
        public LinkedList<item.Item> LinkedListItemGained { get; set; }
        /// <summary>
        /// Front-first queue of gained pack types; the actions that cost a pack check and consume
        /// the first entry.
        /// </summary>
        public LinkedList<EItemType> LinkedListGainedEItemType { get; set; }
        /// <summary>
        /// Icon objects parented to the player, kept in the same order as LinkedListGainedEItemType
        /// so that both lists can be popped together.
        /// </summary>
        public LinkedList<GameObject> LinkedListObjGainedEnegyPack { get; set; }
        /// <summary>
        /// Cap checked by GainItem: with 3 packs held, further items are refused.
        /// </summary>
        public int MaxEnegyPackCount { get; set; }

        /// <summary>
        /// Awake does not set HP; Start and Respawn set it by role: 1 for Champion and Minion, 20
        /// for Monster. Die sets it to 0.
        /// </summary>
        public int HP { get; set; }

        /// <summary>
        /// True for the whole jump or turn, from the call until the post-wait stage clears the
        /// flag.
        /// </summary>
        public bool IsTransformChanging
        {
            get
            {
                return IsJumping
                    || IsTurning;
            }
        }

        /// <summary>
        /// True from the moment Die is accepted until the respawn delay has run out, so a player
        /// who is dying, dead or respawning cannot start a move.
        /// </summary>
        public bool IsPlayerDisable
        {
            get
            {
                return IsDead
                    || IsRespawning
                    || IsDying;
            }
        }

        /// <summary>
        /// Jump, Turn and every block action except Turned refuse to start while this,
        /// IsTransformChanging or IsPlayerDisable is true, so at most one timed action runs at a
        /// time.
        /// </summary>
        public bool IsActionPerforming
        {
            get
            {
                return IsInstallingBomb
                    || IsPlantingFlower
                    || IsRaisingFlower
                    || IsReducingFlower
                    || IsGivingOrder
                    || IsSeismicSlamming;
            }
        }

        protected Animator m_animator;
        protected AudioSource m_audioSource;
        /// <summary>
        /// The key is the same IEnumerator instance passed to StartCoroutine, which lets Die stop
        /// it with StopCoroutine. The value undoes whatever a cancelled stage would otherwise leave
        /// behind, such as occupancy marks or busy flags.
        /// </summary>
        protected Dictionary<IEnumerator, Action> DicActionReset { get; set; }
        protected Dictionary<string, IEnumerator> DicActionCallback { get; set; }

        /// <summary>
        /// Each stage's own lambda reads these fields when it runs, not when it is created, to
        /// remove its dictionary entry. This works because the busy flags stop a second jump or
        /// turn from replacing the fields while a stage is pending.
        /// </summary>
        protected IEnumerator m_ieJumpPreWait;
        protected IEnumerator m_ieJumpAnimation;
        protected IEnumerator m_ieJumpPostWait;

        protected IEnumerator m_ieTurnPreWait;
        protected IEnumerator m_ieTurnAnimation;
        protected IEnumerator m_ieTurnPostWait;

        protected IEnumerator m_ieInstallBomb;
        protected IEnumerator m_iePlantFlower;
        protected IEnumerator m_ieRaiseFlower;
        protected IEnumerator m_ieReduceFlower;
        protected IEnumerator m_ieGivingOrder;
        protected IEnumerator m_ieSeismicSlam;

        /// <summary>
        /// Lives in the static Game table under GooglePlayerIndex, so every GamePlayer with the
        /// same index sees and changes the same set of flowers.
        /// </summary>
        public HashSet<Flower> SharedHashSetFlower
        {
            get
            {
                return Game.SharedHashSetFlowers[GooglePlayerIndex];
            }
        }

        /// <summary>
        /// Also shared through Game by GooglePlayerIndex. GiveOrder reads it to decide which order
        /// may come next and writes the new order when the order stage runs.
        /// </summary>
        public EOrderType SharedEOrderType
        {
            get
            {
                return Game.SharedEOrderTypes[GooglePlayerIndex];
            }
            set
            {
                Game.SharedEOrderTypes[GooglePlayerIndex] = value;
            }
        }

        protected Renderer Renderer { get; set; }

        /// <summary>
        /// Sets the times that do not depend on role and allocates the collections. Unity calls
        /// Awake before Start, so these are ready before Start reads EPlayerRole.
        /// </summary>
        protected virtual void Awake()
        {
            DieTime = 2.0f;
            RespawnTime = 1f;

            InstallingBombTime = 0.2f;
            PlantingFlowerTime = 0.5f;
            RaisingFlowerTime = 0.5f;
            ReducingFlowerTime = 0.5f;
            GivingOrderTime = 0.5f;
            SeismicSlammingTime = 1.0f;

            UnbeatableTime = 2.0f;

            // GetComponentInChildren also searches this object itself, so the animator and audio
            // source may sit on the root or on any child.
            m_animator = GetComponentInChildren<Animator>();
            m_audioSource = GetComponentInChildren<AudioSource>();

            LinkedListFacilityEntered = new LinkedList<Facility>();
            LinkedListItemGained = new LinkedList<item.Item>();
            LinkedListGainedEItemType = new LinkedList<EItemType>();
            LinkedListObjGainedEnegyPack = new LinkedList<GameObject>();
            MaxEnegyPackCount = 3;

            DicActionReset = new Dictionary<IEnumerator, Action>();
        }

        /// <summary>
        /// EPlayerRole must be set before Unity calls Start. If the role is none of the three
        /// listed, the jump and turn timings and HP keep their default of 0.
        /// </summary>
        protected virtual void Start()
        {
            if (EPlayerRole == EPlayerRole.Champion || EPlayerRole == EPlayerRole.Minion)
            {
                JumpingTime = 0.4f;
                TurningTime = 0.4f;

                // The same 0.02 s is used for both the pre-wait and the post-wait. With the 0.4 s
                // move time, one jump or turn lasts 0.44 s from call to unlock.
                var waitTime = 0.02f;
                JumpPostWaitTime = waitTime;
                TurningPostWaitTime = waitTime;

                waitTime = 0.02f;
                JumpPreWaitTime = waitTime;
                TurningPreWaitTime = waitTime;

                HP = 1;
            }
            else if (EPlayerRole == EPlayerRole.Monster)
            {
                JumpingTime = 0.4f;
                TurningTime = 0.4f;

                var waitTime = 0.02f;
                JumpPostWaitTime = waitTime;
                TurningPostWaitTime = waitTime;

                waitTime = 0.02f;
                JumpPreWaitTime = waitTime;
                TurningPreWaitTime = waitTime;

                HP = 20;
            }

            // Used later to play other players' jump and turn sounds only while this renderer is
            // visible to some camera.
            Renderer = transform.GetComponentInChildren<Renderer>();
        }

        /// <summary>
        /// Accepts only from the settled Dead state. If the player is still dying, already
        /// respawning, or not dead at all, it returns Running and changes nothing.
        /// </summary>
        public virtual EActionResult Respawn(Block respawnblock, EOrientation eOrientation = EOrientation.North)
        {
            if (IsRespawning || !IsDead || IsDying)
            {
                return EActionResult.Running;
            }
            else
            {
                IsRespawning = true;

                if (EPlayerRole == EPlayerRole.Champion)
                {
                    // For Champions only: protection outlasts the respawn delay (2 s against 1 s),
                    // so it stays on for about one second after the player can act again.
                    IsUnbeatable = true;
                }

                // Brings the animator back out of the death pose before the player reappears.
                m_animator.SetTrigger("T_Reset");

                // Die already clears CurrentBlock, so this only matters if a block was set again
                // while the player was dead.
                if (CurrentBlock != null)
                {
                    CurrentBlock.GamePlayerSets[(int)EOrientation].Remove(this);
                }

                // Returns every carried pack icon to the pool. The prefab index whose name the
                // instance's name contains is cast to EItemType, so PrfGainedItems must be ordered
                // like EItemType.
                LinkedListGainedEItemType.Clear();
                foreach (var energyPack in LinkedListObjGainedEnegyPack)
                {
                    for (int i = 0; i < PrefabManager.Instance.PrfGainedItems.Length; i++)
                    {
                        if (energyPack.name.Contains(PrefabManager.Instance.PrfGainedItems[i].name))
                        {
                            var eItemType = (EItemType)i;
                            PrefabManager.Instance.GameObjectPool.PutGameObject(energyPack, EPrefabType.GainedItem, eItemType);
                        }
                    }
                }
                LinkedListObjGainedEnegyPack.Clear();

                // Places the player on the given face of the spawn block, then registers them in
                // that block's slot, in the same way that landing a jump does.
                transform.position = respawnblock.PlayerPositions[(int)eOrientation];
                CurrentBlock = respawnblock;
                EOrientation = eOrientation;
                transform.eulerAngles = PlayerEulerAngles[(int)eOrientation];
                respawnblock.GamePlayerSets[(int)eOrientation].Add(this);

                // The effect comes from the pool in this player's colour (by GooglePlayerIndex),
                // is parented so it follows the player, and goes back to the pool after 3 s.
                var objRespawnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.RespawnEffect, GooglePlayerIndex);
                objRespawnEffect.transform.parent = transform;
                objRespawnEffect.transform.localPosition = Vector3.zero + Vector3.back;
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objRespawnEffect, EPrefabType.RespawnEffect, GooglePlayerIndex, 3f);

                // Both flags are cleared in the same delayed call, so IsPlayerDisable stays true
                // for the whole RespawnTime and commands issued during the respawn animation fail.
                StartCoroutine(CoDelayTask(() =>
                {
                    IsRespawning = false;
                    IsDead = false;
                }, RespawnTime));

                StartCoroutine(CoDelayTask(() =>
                {
                    IsUnbeatable = false;
                }, UnbeatableTime));

                // HP is restored here as well as in Start, because Die sets it to 0.
                if (EPlayerRole == EPlayerRole.Champion || EPlayerRole == EPlayerRole.Minion)
                {
                    HP = 1;
                }
                else if (EPlayerRole == EPlayerRole.Monster)
                {
                    HP = 20;
                }

                return EActionResult.Success;
            }
        }

        /// <summary>
        /// Ignored (Running) if the player is already dying, dead or respawning, so repeated hits
        /// during the death animation do not restart it.
        /// </summary>
        public virtual EActionResult Die(Block block)
        {
            if (IsDying || IsDead || IsRespawning)
            {
                return EActionResult.Running;
            }
            else
            {
                IsDying = true;

                // Releases the follow camera if it was tracking this player, so it does not follow
                // the body when it is moved far away.
                if (transform.Equals(Game.FollowCamera.Target))
                {
                    Game.FollowCamera.Target = null;
                }

                // Stops every pending stage and runs its cleanup, which undoes block occupancy,
                // queued items and busy flags. Each stage removes its own entry before it does its
                // work, so a Die raised from inside a stage (for example a thorn in EnterFacility
                // during landing) only cancels the stages after it.
                foreach (var dicAction in DicActionReset)
                {
                    StopCoroutine(dicAction.Key);
                    dicAction.Value();
                }
                // Cleared after the loop rather than inside it, because removing entries from a
                // Dictionary while enumerating it throws.
                DicActionReset.Clear();

                LinkedListGainedEItemType.Clear();
                foreach (var energyPack in LinkedListObjGainedEnegyPack)
                {
                    for (int i = 0; i < PrefabManager.Instance.PrfGainedItems.Length; i++)
                    {
                        if (energyPack.name.Contains(PrefabManager.Instance.PrfGainedItems[i].name))
                        {
                            var eItemType = (EItemType)i;
                            PrefabManager.Instance.GameObjectPool.PutGameObject(energyPack, EPrefabType.GainedItem, eItemType);
                        }
                    }
                }
                LinkedListObjGainedEnegyPack.Clear();

                // Parented to the player and offset to the body centre, toward the camera, so it
                // plays where the player is dying, before the body is moved far away.
                var objDieEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.DieEffect);
                objDieEffect.transform.parent = transform;
                objDieEffect.transform.localPosition = PlayerCenterLocalPos + Vector3.back;
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objDieEffect, EPrefabType.DieEffect, 3f);

                m_animator.SetTrigger("T_Die");


                if (CurrentBlock != null)
                {
                    CurrentBlock.GamePlayerSets[(int)EOrientation].Remove(this);
                }

                // Removes this player's action and movement marks from the block passed in, which
                // may not be CurrentBlock, so that other players may act on it or turn it again.
                if (block != null)
                {
                    block.HashSetOccupantWithAction.Remove(this);
                    block.HashSetOccupantWithMovement.Remove(this);
                }

                CurrentBlock = null;

                // The body stays in place for DieTime while the death animation plays, then
                // becomes Dead and is moved to VeryFarPos.
                StartCoroutine(CoDelayTask(() =>
                {
                    IsDying = false;
                    IsDead = true;

                    transform.position = VeryFarPos;
                }, DieTime));

                HP = 0;

                return EActionResult.Success;
            }
        }

        /// <summary>
        /// Moves sideways to a neighbouring block while keeping the same face. The neighbour's
        /// index in pivotBlock.AdjacentBlocks is read as the direction, so AdjacentBlocks must be
        /// ordered like EOrientation. The direction must be at right angles to the face: a player
        /// on the North face may only go East or West.
        /// </summary>
        public virtual EActionResult Jump(Block pivotBlock, Block nextBlock)
        {
            if (pivotBlock == null)
            {
                return EActionResult.Failure;
            }
            if (pivotBlock.IsRotating)
            {
                return EActionResult.Failure;
            }
            if (nextBlock == null)
            {
                return EActionResult.Failure;
            }
            if (nextBlock.IsRotating)
            {
                return EActionResult.Failure;
            }
            if (nextBlock == null)
            {
                return EActionResult.Failure;
            }

            // The neighbour must appear in AdjacentBlocks. Otherwise FindIndex below would return
            // -1, which is not a valid orientation.
            if (!Array.Exists(pivotBlock.AdjacentBlocks, b => nextBlock.Equals(b)))
            {
                return EActionResult.Failure;
            }

            if (pivotBlock.EJumpability == EJumpability.Disable)
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            var indexFound = Array.FindIndex(pivotBlock.AdjacentBlocks, b => nextBlock.Equals(b));
            var eOriFound = (EOrientation)indexFound;

            // The Jumpability of the pivot block limits the direction of the jump around it. For
            // example, on the North face of a ClockwiseJumpable block, jumping East is allowed but
            // West is refused. On the East face the same block allows South and refuses North.
            if (EOrientation == EOrientation.North || EOrientation == EOrientation.South)
            {
                if (eOriFound == EOrientation.North || eOriFound == EOrientation.South)
                {
                    return EActionResult.Failure;
                }
                else
                {
                    if (EOrientation == EOrientation.North)
                    {
                        if (pivotBlock.EJumpability == EJumpability.ClockwiseJumpable && eOriFound == EOrientation.West)
                        {
                            return EActionResult.Failure;
                        }
                        if (pivotBlock.EJumpability == EJumpability.AntiClockwiseJumpable && eOriFound == EOrientation.East)
                        {
                            return EActionResult.Failure;
                        }
                    }
                    else if (EOrientation == EOrientation.South)
                    {
                        if (pivotBlock.EJumpability == EJumpability.ClockwiseJumpable && eOriFound == EOrientation.East)
                        {
                            return EActionResult.Failure;
                        }
                        if (pivotBlock.EJumpability == EJumpability.AntiClockwiseJumpable && eOriFound == EOrientation.West)
                        {
                            return EActionResult.Failure;
                        }
                    }
                }
            }
            else if (EOrientation == EOrientation.East || EOrientation == EOrientation.West)
            {
                if (eOriFound == EOrientation.East || eOriFound == EOrientation.West)
                {
                    return EActionResult.Failure;
                }
                else
                {
                    if (EOrientation == EOrientation.East)
                    {
                        if (pivotBlock.EJumpability == EJumpability.ClockwiseJumpable && eOriFound == EOrientation.North)
                        {
                            return EActionResult.Failure;
                        }
                        if (pivotBlock.EJumpability == EJumpability.AntiClockwiseJumpable && eOriFound == EOrientation.South)
                        {
                            return EActionResult.Failure;
                        }
                    }
                    else if (EOrientation == EOrientation.West)
                    {
                        if (pivotBlock.EJumpability == EJumpability.ClockwiseJumpable && eOriFound == EOrientation.South)
                        {
                            return EActionResult.Failure;
                        }
                        if (pivotBlock.EJumpability == EJumpability.AntiClockwiseJumpable && eOriFound == EOrientation.North)
                        {
                            return EActionResult.Failure;
                        }
                    }
                }
            }

            // From here on the jump is committed. The player leaves their slot at once and has no
            // CurrentBlock while in flight. Being registered in the target's movement set makes
            // Turn refuse to rotate that block until the player lands.
            IsJumping = true;

            CurrentBlock.GamePlayerSets[(int)EOrientation].Remove(this);
            CurrentBlock = null;
            nextBlock.HashSetOccupantWithMovement.Add(this);

            // The three stages are timed from this same moment. With Start's values, the animation
            // starts at 0.02 s, the landing is at 0.42 s and the unlock at 0.44 s.
            m_ieJumpPreWait = CoDelayTask(() =>
            {
                // Runs for JumpingTime from here, so the arc finishes at about the same time as
                // the landing stage fires.
                StartCoroutine(CoJumpingAnimation(pivotBlock, nextBlock));

                DicActionReset.Remove(m_ieJumpPreWait);
                if (m_animator)
                {
                    m_animator.SetTrigger("T_Jump");
                }

                var objJumpEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.JumpEffect);
                objJumpEffect.transform.position = transform.position + Vector3.back;
                objJumpEffect.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objJumpEffect, EPrefabType.JumpEffect, 3f);

                // The local user's own player plays at full volume. Other players play at 0.1, and
                // only while their renderer is visible.
                if (Equals(Game.UserGamePlayer))
                {
                    m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipJump, 1.0f);
                }
                else
                {
                    if (Renderer.isVisible)
                    {
                        m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipJump, 0.1f);
                    }
                }

            }, JumpPreWaitTime);

            // Each dictionary entry is added before its StartCoroutine call. With a zero wait,
            // CoDelayTask runs the stage at once and removes its entry, and adding the entry
            // afterwards would leave a stale one behind.
            DicActionReset.Add(m_ieJumpPreWait, () =>
            {
                nextBlock.HashSetOccupantWithMovement.Remove(this);
            });

            StartCoroutine(m_ieJumpPreWait);

            // Landing: the player takes the target's slot on the same face and drops the movement
            // mark. Items and facilities queued during the flight are applied only if the target
            // still holds them. Results from GainItem, which fails when 3 packs are held, are
            // ignored.
            m_ieJumpAnimation = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieJumpAnimation);

                CurrentBlock = nextBlock;
                nextBlock.GamePlayerSets[(int)EOrientation].Add(this);

                nextBlock.HashSetOccupantWithMovement.Remove(this);

                foreach (var item in LinkedListItemGained)
                {
                    if (CurrentBlock.HashSetItem.Contains(item))
                    {
                        GainItem(item);
                    }
                }
                LinkedListItemGained.Clear();

                foreach (var facility in LinkedListFacilityEntered)
                {
                    if (CurrentBlock.HashSetFacility.Contains(facility))
                    {
                        EnterFacility(facility);
                    }
                }
                LinkedListFacilityEntered.Clear();

                var objJumpEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.JumpEffect);
                objJumpEffect.transform.position = transform.position + Vector3.back;
                objJumpEffect.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objJumpEffect, EPrefabType.JumpEffect, 3f);

            }, JumpingTime + JumpPreWaitTime);

            // If Die interrupts the flight before landing, this cleanup undoes the movement mark
            // and drops the queued items and facilities, so they are not applied to a later move.
            DicActionReset.Add(m_ieJumpAnimation, () =>
            {
                nextBlock.HashSetOccupantWithMovement.Remove(this);
                LinkedListItemGained.Clear();
                LinkedListFacilityEntered.Clear();
            });

            StartCoroutine(m_ieJumpAnimation);

            // The last stage: IsJumping is cleared only after the post-wait, so a new command is
            // refused for a short time after landing.
            m_ieJumpPostWait = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieJumpPostWait);
                IsJumping = false;

            }, JumpingTime + JumpPreWaitTime + JumpPostWaitTime);

            DicActionReset.Add(m_ieJumpPostWait, () =>
            {
                IsJumping = false;
            });

            StartCoroutine(m_ieJumpPostWait);

            return EActionResult.Success;
        }

        /// <summary>
        /// Picks the neighbour from a rotation direction instead of a block. Unlike the other
        /// overload, it returns Running when a jump is already in progress.
        /// </summary>
        public virtual EActionResult Jump(Block pivotBlock, ERotationalOrientation eRotOrientation)
        {
            if (pivotBlock == null)
            {
                return EActionResult.Failure;
            }

            if (IsJumping)
            {
                return EActionResult.Running;
            }

            if (pivotBlock.EJumpability == EJumpability.Disable)
            {
                return EActionResult.Failure;
            }

            // Checks the rotation direction against the pivot's Jumpability, so a disallowed
            // rotation is refused before any neighbour is looked up.
            if ((pivotBlock.EJumpability == EJumpability.ClockwiseJumpable && eRotOrientation == ERotationalOrientation.Anticlockwise)
                || (pivotBlock.EJumpability == EJumpability.AntiClockwiseJumpable && eRotOrientation == ERotationalOrientation.Clockwise))
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            // The orientation returned by NextOrientation indexes AdjacentBlocks. The block-based
            // overload then repeats every check, including adjacency and the at-right-angles rule.
            var eOri = Utilities.NextOrientation(EOrientation, eRotOrientation);

            if (pivotBlock.AdjacentBlocks[(int)eOri] == null)
            {
                return EActionResult.Failure;
            }

            var nextBlock = pivotBlock.AdjacentBlocks[(int)eOri];
            return Jump(pivotBlock, nextBlock);
        }

        protected IEnumerator CoJumpingAnimation(Block currentBlock, Block nextBlock)
        {
            // The arc's centre is the midpoint of the two blocks, moved 3 units away from the face
            // the player stands on (down for North, toward -x for East). Slerping the two offsets
            // from that point bends the path outward over the gap instead of following a straight
            // line.
            var slerpPivot = (currentBlock.transform.position + nextBlock.transform.position) / 2.0f;
            switch (EOrientation)
            {
                case EOrientation.North:
                    slerpPivot.y -= 3f;
                    break;
                case EOrientation.East:
                    slerpPivot.x -= 3f;
                    break;
                case EOrientation.South:
                    slerpPivot.y += 3f;
                    break;
                case EOrientation.West:
                    slerpPivot.x += 3f;
                    break;
            }

            var prePos = currentBlock.PlayerPositions[(int)EOrientation];
            var preLocalPos = prePos - slerpPivot;

            var nextPos = nextBlock.PlayerPositions[(int)EOrientation];
            var nextLocalPos = nextPos - slerpPivot;

            var tempTime = 0f;
            // Progress is elapsed time divided by JumpingTime and is then shaped by
            // JumpAnimationCurve. The loop runs one frame past the point where the time exceeds
            // JumpingTime.
            while (tempTime <= JumpingTime)
            {
                tempTime += Time.deltaTime;
                var progress = tempTime / JumpingTime;

                progress = JumpAnimationCurve.Evaluate(progress);

                transform.position = Vector3.Slerp(preLocalPos, nextLocalPos, progress) + slerpPivot;
                yield return null;
            }
        }

        /// <summary>
        /// A self-contained replay of a jump between two given blocks. It snaps the player to the
        /// start, sets CurrentBlock and the orientation, plays the arc, and snaps to the end. It
        /// does not touch GamePlayerSets, the occupancy sets or IsJumping.
        /// </summary>
        protected IEnumerator CoJumpingMotion(Block preBlock, Block nextBlock, EOrientation eOri, ERotationalOrientation eRotOri)
        {
            transform.position = preBlock.PlayerPositions[(int)eOri];
            transform.eulerAngles = PlayerEulerAngles[(int)eOri];
            CurrentBlock = preBlock;
            EOrientation = eOri;
            m_animator.SetTrigger("T_Reset");

            var slerpPivot = (preBlock.transform.position + nextBlock.transform.position) / 2.0f;
            switch (eOri)
            {
                case EOrientation.North:
                    slerpPivot.y -= 3f;
                    break;
                case EOrientation.East:
                    slerpPivot.x -= 3f;
                    break;
                case EOrientation.South:
                    slerpPivot.y += 3f;
                    break;
                case EOrientation.West:
                    slerpPivot.x += 3f;
                    break;
            }

            var prePos = preBlock.PlayerPositions[(int)eOri];
            var preLocalPos = prePos - slerpPivot;

            var nextPos = nextBlock.PlayerPositions[(int)eOri];
            var nextLocalPos = nextPos - slerpPivot;

            m_animator.SetTrigger("T_Jump");

            var objPreJumpEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.JumpEffect);
            objPreJumpEffect.transform.position = transform.position + Vector3.back;
            objPreJumpEffect.transform.eulerAngles = PlayerEulerAngles[(int)eOri];
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objPreJumpEffect, EPrefabType.JumpEffect, 3f);

            // This path plays the sound only at the low volume, and only when the player is
            // visible, with no check for the local user.
            if (Renderer.isVisible)
            {
                m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipJump, 0.1f);
            }

            var tempTime = 0f;
            while (tempTime <= JumpingTime)
            {
                tempTime += Time.deltaTime;
                var progress = tempTime / JumpingTime;

                progress = JumpAnimationCurve.Evaluate(progress);

                transform.position = Vector3.Slerp(preLocalPos, nextLocalPos, progress) + slerpPivot;
                yield return null;
            }

            // Snaps to the exact end position, because the last animation frame is computed from
            // the curve rather than set to the block's position.
            transform.position = nextBlock.PlayerPositions[(int)eOri];
            transform.eulerAngles = PlayerEulerAngles[(int)eOri];
            CurrentBlock = nextBlock;
            EOrientation = eOri;

            var objNextJumpEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.JumpEffect);
            objNextJumpEffect.transform.position = transform.position + Vector3.back;
            objNextJumpEffect.transform.eulerAngles = PlayerEulerAngles[(int)eOri];
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objNextJumpEffect, EPrefabType.JumpEffect, 3f);
        }

        protected virtual void JumpingSuccessCallback()
        {
        }

        /// <summary>
        /// Rotates the player a quarter turn around the block they stand on, to the neighbouring
        /// face of the same block. It is refused if the block's Rotatability forbids the direction,
        /// if the block is already rotating, or if any player has a jump landing on it.
        /// </summary>
        public virtual EActionResult Turn(Block pivotBlock, ERotationalOrientation eRotOrientation)
        {
            if (pivotBlock == null)
            {
                return EActionResult.Failure;
            }

            if (pivotBlock.ERotatablity == ERotatablity.Disable)
            {
                return EActionResult.Failure;
            }

            if ((pivotBlock.ERotatablity == ERotatablity.ClockwiseRotatable && eRotOrientation == ERotationalOrientation.Anticlockwise)
                || (pivotBlock.ERotatablity == ERotatablity.AntiClockwiseRotatable && eRotOrientation == ERotationalOrientation.Clockwise))
            {
                return EActionResult.Failure;
            }

            if (pivotBlock.IsRotating)
            {
                return EActionResult.Failure;
            }

            if (pivotBlock.HashSetOccupantWithMovement.Count > 0)
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            IsTurning = true;

            // Leaves the old face's slot at once. Unlike Jump, CurrentBlock stays the pivot, and
            // the landing stage below uses it for items and facilities.
            pivotBlock.GamePlayerSets[(int)EOrientation].Remove(this);

            m_ieTurnPreWait = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieTurnPreWait);

                StartCoroutine(CoTurningAnimation(pivotBlock, eRotOrientation));

                var objTurnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.TurnEffect);
                objTurnEffect.transform.position = transform.position + Vector3.back;
                objTurnEffect.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objTurnEffect, EPrefabType.TurnEffect, 3f);

                if (Equals(Game.UserGamePlayer))
                {
                    m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipTurn, 1.0f);
                }
                else
                {
                    if (Renderer.isVisible)
                    {
                        m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipTurn, 0.1f);
                    }
                }

            }, TurningPreWaitTime);

            // Nothing needs undoing before the animation starts, so DefaultRest only logs the
            // cancellation.
            DicActionReset.Add(m_ieTurnPreWait, DefaultRest);

            StartCoroutine(m_ieTurnPreWait);

            // At TurningTime plus the pre-wait (0.42 s with Start's values) the orientation
            // advances one step in the turn direction, and the player joins that face's slot.
            // Queued items and facilities are then applied in the same way as for a jump.
            m_ieTurnAnimation = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieTurnAnimation);

                EOrientation = Utilities.NextOrientation(EOrientation, eRotOrientation);
                pivotBlock.GamePlayerSets[(int)EOrientation].Add(this);

                foreach (var item in LinkedListItemGained)
                {
                    if (CurrentBlock.HashSetItem.Contains(item))
                    {
                        GainItem(item);
                    }
                }
                LinkedListItemGained.Clear();

                foreach (var facility in LinkedListFacilityEntered)
                {
                    if (CurrentBlock.HashSetFacility.Contains(facility))
                    {
                        EnterFacility(facility);
                    }
                }
                LinkedListFacilityEntered.Clear();

                var objTurnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.TurnEffect);
                objTurnEffect.transform.position = transform.position + Vector3.back;
                objTurnEffect.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objTurnEffect, EPrefabType.TurnEffect, 3f);

            }, TurningTime + TurningPreWaitTime);

            DicActionReset.Add(m_ieTurnAnimation, () =>
            {
                LinkedListItemGained.Clear();
                LinkedListFacilityEntered.Clear();
            });

            StartCoroutine(m_ieTurnAnimation);

            m_ieTurnPostWait = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieTurnPostWait);
                IsTurning = false;
            }, TurningTime + TurningPreWaitTime + TurningPostWaitTime);

            DicActionReset.Add(m_ieTurnPostWait, () =>
            {
                IsTurning = false;
            });

            StartCoroutine(m_ieTurnPostWait);

            return EActionResult.Success;
        }

        /// <summary>
        /// Called when the block itself rotates with the player on it. Only IsTurning is checked.
        /// The orientation change and the unlock use the block's RotationTime and
        /// RotationPostWaitTime, not this player's turn timings.
        /// </summary>
        public virtual EActionResult Turned(Block pivotBlock, ERotationalOrientation eRotOrientation)
        {
            if (IsTurning)
            {
                return EActionResult.Running;
            }

            IsTurning = true;

            StartCoroutine(CoTurningAnimation(pivotBlock, eRotOrientation));

            StartCoroutine(CoDelayTask(() =>
            {
                EOrientation = Utilities.NextOrientation(EOrientation, eRotOrientation);
                pivotBlock.GamePlayerSets[(int)EOrientation].Add(this);
            }, pivotBlock.RotationTime));

            StartCoroutine(CoDelayTask(() =>
            {
                IsTurning = false;
            }, pivotBlock.RotationTime + pivotBlock.RotationPostWaitTime));

            return EActionResult.Success;
        }

        /// <summary>
        /// Turns the player by ±90 degrees about their own z axis (clockwise is -90). At the same
        /// time it slerps their offset from the block centre to the target face's position, so the
        /// body sweeps a quarter arc around the block, paced by the block's RotationCurve.
        /// </summary>
        protected IEnumerator CoTurningAnimation(Block pivotBlock, ERotationalOrientation eRotOrientation)
        {
            var preQt = transform.rotation;
            var deltaAngle = 0f;
            if (eRotOrientation == ERotationalOrientation.Clockwise)
            {
                deltaAngle = -90;
            }
            else if (eRotOrientation == ERotationalOrientation.Anticlockwise)
            {
                deltaAngle = 90;
            }
            var nextQt = preQt * Quaternion.Euler(0f, 0f, deltaAngle);

            var prePos = transform.position;
            var preLocalPos = prePos - pivotBlock.transform.position;

            // The target face is worked out from EOrientation, which Turn only advances in its
            // later stage, so at this point it is still the starting face.
            var nextPos = pivotBlock.PlayerPositions[(int)Utilities.NextOrientation(EOrientation, eRotOrientation)];
            var nextLocalPos = nextPos - pivotBlock.transform.position;

            var tempTime = 0f;
            while (tempTime <= TurningTime)
            {
                tempTime += Time.deltaTime;
                var progress = tempTime / TurningTime;
                progress = pivotBlock.RotationCurve.Evaluate(progress);

                transform.rotation = Quaternion.Lerp(preQt, nextQt, progress);

                transform.position = Vector3.Slerp(preLocalPos, nextLocalPos, progress) + pivotBlock.transform.position;
                yield return null;
            }
        }

        protected IEnumerator CoTurningAnimationBackup(Block pivotBlock, ERotationalOrientation eRotOrientation)
        {
            var preQt = transform.rotation;
            var deltaAngle = 0f;
            if (eRotOrientation == ERotationalOrientation.Clockwise)
            {
                deltaAngle = -90;
            }
            else if (eRotOrientation == ERotationalOrientation.Anticlockwise)
            {
                deltaAngle = 90;
            }
            var nextQt = preQt * Quaternion.Euler(0f, 0f, deltaAngle);

            var prePos = transform.position;
            var preLocalPos = prePos - pivotBlock.transform.position;

            var nextPos = pivotBlock.PlayerPositions[(int)Utilities.NextOrientation(EOrientation, eRotOrientation)];
            var nextLocalPos = nextPos - pivotBlock.transform.position;

            var tempTime = 0f;
            while (tempTime <= TurningTime)
            {
                tempTime += Time.deltaTime;
                var progress = tempTime / TurningTime;
                progress = pivotBlock.RotationCurve.Evaluate(progress);

                transform.rotation = Quaternion.Lerp(preQt, nextQt, progress);

                transform.position = Vector3.Slerp(preLocalPos, nextLocalPos, progress) + pivotBlock.transform.position;
                yield return null;
            }
        }

        /// <summary>
        /// A replay variant of the turn with explicit start and end faces. It snaps to the start
        /// face, resets the animator and sets CurrentBlock. It sets EOrientation to eNextOri only
        /// after the arc ends, and does not touch GamePlayerSets or IsTurning.
        /// </summary>
        protected IEnumerator CoTurningMotion(Block pivotBlock, EOrientation ePreOri, EOrientation eNextOri, ERotationalOrientation eRotOrientation)
        {
            transform.position = pivotBlock.PlayerPositions[(int)ePreOri];
            transform.eulerAngles = PlayerEulerAngles[(int)ePreOri];
            CurrentBlock = pivotBlock;
            EOrientation = ePreOri;
            m_animator.SetTrigger("T_Reset");

            var objPreTurnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.TurnEffect);
            objPreTurnEffect.transform.position = transform.position + Vector3.back;
            objPreTurnEffect.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objPreTurnEffect, EPrefabType.TurnEffect, 3f);

            if (Renderer.isVisible)
            {
                m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipTurn, 0.1f);
            }

            var preQt = transform.rotation;
            var deltaAngle = 0f;
            if (eRotOrientation == ERotationalOrientation.Clockwise)
            {
                deltaAngle = -90;
            }
            else if (eRotOrientation == ERotationalOrientation.Anticlockwise)
            {
                deltaAngle = 90;
            }
            var nextQt = preQt * Quaternion.Euler(0f, 0f, deltaAngle);

            var prePos = transform.position;
            var preLocalPos = prePos - pivotBlock.transform.position;

            var nextPos = pivotBlock.PlayerPositions[(int)eNextOri];
            var nextLocalPos = nextPos - pivotBlock.transform.position;

            var tempTime = 0f;
            while (tempTime <= TurningTime)
            {
                tempTime += Time.deltaTime;
                var progress = tempTime / TurningTime;
                progress = pivotBlock.RotationCurve.Evaluate(progress);

                transform.rotation = Quaternion.Lerp(preQt, nextQt, progress);

                transform.position = Vector3.Slerp(preLocalPos, nextLocalPos, progress) + pivotBlock.transform.position;
                yield return null;
            }

            EOrientation = eNextOri;

            var objPostTurnEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.TurnEffect);
            objPostTurnEffect.transform.position = transform.position + Vector3.back;
            objPostTurnEffect.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objPostTurnEffect, EPrefabType.TurnEffect, 3f);
        }

        /// <summary>
        /// Refused when the pack cap is reached or when the item is already consumed or waiting on
        /// another exchange. Otherwise the item is told which player took it, and its type is
        /// queued with an icon.
        /// </summary>
        public virtual EActionResult GainItem(item.Item item)
        {
            if (LinkedListGainedEItemType.Count >= MaxEnegyPackCount)
            {
                return EActionResult.Failure;
            }

            if (item.IsConsumed || item.IsWaitingForResponse || item.IsWaitingForConsumption)
            {
                return EActionResult.Failure;
            }

            // 아이템 소비
            item.ItemConsumed(this);

            ItemGained(item.EItemType);

            // A one-shot pickup effect keyed by item type, parented to the body centre and
            // returned to the pool after 3 s.
            var objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.ItemGainEffect, item.EItemType);
            objEffect.transform.parent = transform;
            objEffect.transform.localPosition = PlayerCenterLocalPos + Vector3.back;
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.ItemGainEffect, item.EItemType, 3f);

            return EActionResult.Success;
        }

        /// <summary>
        /// Appends at the back of the queue. The icons are laid out in a row 1.8 units above the
        /// feet and 1 unit toward the camera, then re-centred on every change.
        /// </summary>
        protected void ItemGained(EItemType eItemType)
        {
            LinkedListGainedEItemType.AddLast(eItemType);

            var objGainedItem = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.GainedItem, eItemType);
            objGainedItem.transform.parent = transform;

            LinkedListObjGainedEnegyPack.AddLast(objGainedItem);

            var pos = new Vector3(0.0f, 1.8f, -1f);
            // Centres the row around x = 0. With 3 packs, pos.x = 2 × 0.2 = 0.4, and icons i = 0,
            // 1, 2 sit at 0.4, 0 and -0.4, so the oldest pack is rightmost.
            pos.x = (LinkedListGainedEItemType.Count - 1) * 0.4f / 2.0f;

            var i = 0;
            foreach (var energyPack in LinkedListObjGainedEnegyPack)
            {
                energyPack.transform.localPosition = pos + Vector3.left * 0.4f * i;
                i++;
            }
        }

        /// <summary>
        /// Pops the oldest pack and its icon together. The icon goes back to the pool under its own
        /// type. Callers must ensure the queue is not empty: each one checks Count &gt; 0 first.
        /// </summary>
        protected void ItemConsumed()
        {
            var eItemType = LinkedListGainedEItemType.First.Value;
            LinkedListGainedEItemType.RemoveFirst();

            var objGainedItem = LinkedListObjGainedEnegyPack.First.Value;
            LinkedListObjGainedEnegyPack.RemoveFirst();
            PrefabManager.Instance.GameObjectPool.PutGameObject(objGainedItem, EPrefabType.GainedItem, eItemType);


            var pos = new Vector3(0.0f, 1.8f, -1f);
            // Re-centres what is left: going from 3 packs to 2 gives pos.x = 0.2 and icons at 0.2
            // and -0.2. With none left the loop does nothing.
            pos.x = (LinkedListGainedEItemType.Count - 1) * 0.4f / 2.0f;

            var i = 0;
            foreach (var energyPack in LinkedListObjGainedEnegyPack)
            {
                energyPack.transform.localPosition = pos + Vector3.left * 0.4f * i;
                i++;
            }
        }

        /// <summary>
        /// A thorn costs one HP for Champions and Minions and kills at 0. Monsters are not
        /// affected.
        /// </summary>
        public virtual EActionResult EnterFacility(Facility facility)
        {
            if (facility.EFacilityType == EFacilityType.Thorn)
            {
                if (EPlayerRole == EPlayerRole.Champion || EPlayerRole == EPlayerRole.Minion)
                {
                    // Champions and Minions start with HP 1, so the first thorn kills them.
                    HP--;

                    if (HP <= 0)
                    {
                        // Passes the thorn's block, so Die also removes this player's action and
                        // movement marks from that block.
                        Die(facility.Block);
                    }
                }
            }

            return EActionResult.Success;
        }

        /// <summary>
        /// The player must stand on the given block and face the given orientation. Only the front
        /// pack is checked: if a red pack is queued behind another type, the bomb is refused.
        /// </summary>
        public virtual EActionResult InstallBomb(Block block, EOrientation eOri)
        {
            if (block == null)
            {
                return EActionResult.Failure;
            }

            if (CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (EOrientation != eOri)
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            if (LinkedListGainedEItemType.Count <= 0 || LinkedListGainedEItemType.First.Value != EItemType.EnegyPackRed)
            {
                return EActionResult.Failure;
            }

            IsInstallingBomb = true;

            // The pack is spent before the bomb appears. The busy flag below lasts only
            // InstallingBombTime (0.2 s), while the bomb object lives on its own and returns to
            // the pool after 5 s.
            ItemConsumed();

            var go = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.Bomb);
            // Placed at the player's body centre in world space, moved toward the camera, and
            // turned to match the player's face. It is then configured and activated.
            go.transform.position = transform.TransformPoint(PlayerCenterLocalPos) + Vector3.back;
            go.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];

            var installedBomb = go.GetComponent<Bomb>();
            installedBomb.EOrientation = EOrientation;
            installedBomb.Block = block;
            installedBomb.EInstallationType = EInstallationType.Bomb;
            installedBomb.Installer = this;

            installedBomb.Activate();
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(go, EPrefabType.Bomb, 5f);

            m_ieInstallBomb = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieInstallBomb);
                IsInstallingBomb = false;
            }, InstallingBombTime);

            DicActionReset.Add(m_ieInstallBomb, () =>
            {
                IsInstallingBomb = false;
            });

            StartCoroutine(m_ieInstallBomb);

            return EActionResult.Success;
        }

        /// <summary>
        /// Planting needs no pack. It is refused if any flower, of any player, is already on the
        /// block, or if another player is running an action there.
        /// </summary>
        public virtual EActionResult PlantFlower(Block block)
        {
            if (block == null || CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (block.ListUpgrowth.Exists((upgrowth) => (upgrowth.EUpgrowthType == EUpgrowthType.Flower)))
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            if (block.HashSetOccupantWithAction.Count > 0)
            {
                return EActionResult.Failure;
            }

            IsPlantingFlower = true;
            // The block is marked occupied at once rather than when the flower appears, so a
            // second player's flower action on this block fails during the 0.5 s wait.
            block.HashSetOccupantWithAction.Add(this);

            m_iePlantFlower = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_iePlantFlower);

                var objFlower = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.Flower, GooglePlayerIndex);
                objFlower.transform.parent = block.transform;
                objFlower.transform.position = block.transform.position + Vector3.forward * 1.3f;

                var flower = objFlower.AddComponent<Flower>();
                // The flower is credited to the entry at index 0 of this participant's player
                // list, not to this player. It joins the flower set shared by GooglePlayerIndex,
                // which GiveOrder walks.
                flower.ChampionGamePlayer = Game.DicDicGamePlayer[ParticipantID][0];
                flower.GooglePlayerIndex = GooglePlayerIndex;
                flower.Block = block;
                flower.EUpgrowthType = EUpgrowthType.Flower;

                block.ListUpgrowth.Add(flower);
                block.FlowerPlanted(flower);
                SharedHashSetFlower.Add(flower);

                var objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, GooglePlayerIndex);
                objEffect.transform.parent = block.transform;
                objEffect.transform.position = block.transform.position + Vector3.back;
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.BlockChangeEffect, GooglePlayerIndex, 3f);

                block.HashSetOccupantWithAction.Remove(this);
                IsPlantingFlower = false;

            }, PlantingFlowerTime);

            DicActionReset.Add(m_iePlantFlower, () =>
            {
                block.HashSetOccupantWithAction.Remove(this);
                IsPlantingFlower = false;
            });

            StartCoroutine(m_iePlantFlower);

            return EActionResult.Success;
        }

        /// <summary>
        /// Needs this player's own flower on the block, a red pack at the front of the queue, a
        /// flower that is not fully grown, and an unoccupied block. The pack is spent at once,
        /// before the delay.
        /// </summary>
        public virtual EActionResult RaiseFlower(Block block)
        {
            if (block == null || CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (!block.ListUpgrowth.Exists((upgrowth) => (upgrowth.GooglePlayerIndex == GooglePlayerIndex && upgrowth.EUpgrowthType == EUpgrowthType.Flower)))
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            if (LinkedListGainedEItemType.Count <= 0 || LinkedListGainedEItemType.First.Value != EItemType.EnegyPackRed)
            {
                return EActionResult.Failure;
            }

            // PlantFlower refuses a second flower on a block, so the first flower found here is
            // the player's own flower that the Exists check matched.
            var flower = block.ListUpgrowth.Find((upgrowth) => (upgrowth.EUpgrowthType == EUpgrowthType.Flower)) as Flower;
            if (flower.IsFullGrown)
            {
                return EActionResult.Failure;
            }

            if (block.HashSetOccupantWithAction.Count > 0)
            {
                return EActionResult.Failure;
            }

            IsRaisingFlower = true;
            block.HashSetOccupantWithAction.Add(this);
            ItemConsumed();

            m_ieRaiseFlower = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieRaiseFlower);

                // Grows the flower by one step. The block is notified only when that step reaches
                // full growth, so GiveOrder can then use it.
                flower.GrowUp();
                if (flower.IsFullGrown)
                {
                    block.FlowerFullGrown(flower);
                }

                var objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, GooglePlayerIndex);
                objEffect.transform.parent = block.transform;
                objEffect.transform.position = block.transform.position + Vector3.back;
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.BlockChangeEffect, GooglePlayerIndex, 3f);

                block.HashSetOccupantWithAction.Remove(this);
                IsRaisingFlower = false;

            }, RaisingFlowerTime);

            DicActionReset.Add(m_ieRaiseFlower, () =>
            {
                block.HashSetOccupantWithAction.Remove(this);
                IsRaisingFlower = false;
            });

            StartCoroutine(m_ieRaiseFlower);

            return EActionResult.Success;
        }

        /// <summary>
        /// The opposite of RaiseFlower: it needs another player's flower on the block and spends a
        /// red pack at once, before the 0.5 s delay.
        /// </summary>
        public virtual EActionResult ReduceFlower(Block block)
        {
            if (block == null || CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (!block.ListUpgrowth.Exists((upgrowth) => (upgrowth.GooglePlayerIndex != GooglePlayerIndex && upgrowth.EUpgrowthType == EUpgrowthType.Flower)))
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            if (LinkedListGainedEItemType.Count <= 0 || LinkedListGainedEItemType.First.Value != EItemType.EnegyPackRed)
            {
                return EActionResult.Failure;
            }

            if (block.HashSetOccupantWithAction.Count > 0)
            {
                return EActionResult.Failure;
            }

            IsReducingFlower = true;
            ItemConsumed();
            block.HashSetOccupantWithAction.Add(this);

            var flower = block.ListUpgrowth.Find((upgrowth) => (upgrowth.EUpgrowthType == EUpgrowthType.Flower)) as Flower;

            m_ieReduceFlower = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieReduceFlower);

                // A flower above minimum size shrinks by one step. At minimum size it is captured
                // instead: it leaves its previous owner's shared set, takes this player's index,
                // owner and material, joins this player's set, and the block is told it was
                // planted anew.
                if (flower.IsMinimumGrown == false)
                {
                    flower.Shrink();
                    block.FlowerReduced(flower);
                }
                else
                {
                    flower.ChampionGamePlayer.SharedHashSetFlower.Remove(flower);

                    flower.GooglePlayerIndex = GooglePlayerIndex;
                    flower.ChampionGamePlayer = this;
                    flower.Material = PrefabManager.Instance.MatFlowers[GooglePlayerIndex];

                    SharedHashSetFlower.Add(flower);

                    block.FlowerPlanted(flower);
                }

                var objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, GooglePlayerIndex);
                objEffect.transform.parent = block.transform;
                objEffect.transform.position = block.transform.position + Vector3.back;
                PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.BlockChangeEffect, GooglePlayerIndex, 3f);

                block.HashSetOccupantWithAction.Remove(this);
                IsReducingFlower = false;

            }, ReducingFlowerTime);

            DicActionReset.Add(m_ieReduceFlower, () =>
            {
                block.HashSetOccupantWithAction.Remove(this);
                IsReducingFlower = false;
            });

            StartCoroutine(m_ieReduceFlower);

            return EActionResult.Success;
        }

        /// <summary>
        /// Needs this player's own fully grown flower on the current block. The requested order
        /// must be exactly the one NextOrderType gives after the current shared order, so orders
        /// follow a fixed sequence shared by every player with the same GooglePlayerIndex.
        /// </summary>
        public virtual EActionResult GiveOrder(Block block, EOrderType eOrderType)
        {
            if (block == null || CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            var upgrowth = block.ListUpgrowth.Find((ug) => (ug.GooglePlayerIndex == GooglePlayerIndex && ug.EUpgrowthType == EUpgrowthType.Flower));
            if (upgrowth == null)
            {
                return EActionResult.Failure;
            }

            if (!upgrowth.IsFullGrown || upgrowth.EUpgrowthType != EUpgrowthType.Flower)
            {
                return EActionResult.Failure;
            }

            if (Utilities.NextOrderType(SharedEOrderType) != eOrderType)
            {
                return EActionResult.Failure;
            }

            IsGivingOrder = true;

            // Marks the block occupied, but unlike the flower actions it does not first check
            // whether another player is already acting there.
            block.HashSetOccupantWithAction.Add(this);

            m_ieGivingOrder = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieGivingOrder);

                // Updates the shared order first, then sends it to the block of every fully grown
                // flower in the shared set. Flowers that are not yet full grown are skipped and
                // receive no effect.
                SharedEOrderType = eOrderType;

                foreach (var flower in SharedHashSetFlower)
                {
                    if (flower.IsFullGrown)
                    {
                        flower.Block.OrderReceived(this, eOrderType);

                        var objEffect = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.BlockChangeEffect, GooglePlayerIndex);
                        objEffect.transform.parent = flower.Block.transform;
                        objEffect.transform.position = flower.Block.transform.position + Vector3.back;
                        PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(objEffect, EPrefabType.BlockChangeEffect, GooglePlayerIndex, 3f);
                    }
                }

                block.HashSetOccupantWithAction.Remove(this);
                IsGivingOrder = false;

                m_audioSource.PlayOneShot(SoundManager.Instance.AudioClipGiviingOrder);

            }, GivingOrderTime);

            DicActionReset.Add(m_ieGivingOrder, () =>
            {
                block.HashSetOccupantWithAction.Remove(this);
                IsGivingOrder = false;
            });

            StartCoroutine(m_ieGivingOrder);

            return EActionResult.Success;
        }

        /// <summary>
        /// Spawns an instant bomb in front of the body centre in the same way as SeismicSlam, but
        /// without an animation, a busy flag or a pack cost, so it can be repeated as soon as the
        /// other guards pass. HP is not changed here.
        /// </summary>
        public virtual EActionResult SuicidalAttack(Block block, EOrientation eOri)
        {
            if (block == null)
            {
                return EActionResult.Failure;
            }

            if (CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (EOrientation != eOri)
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            var go = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.InstantBomb);
            go.transform.position = transform.TransformPoint(PlayerCenterLocalPos) + Vector3.back;
            go.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];

            var suicidalBomb = go.GetComponent<InstantBomb>();
            suicidalBomb.EOrientation = EOrientation;
            suicidalBomb.Block = block;
            suicidalBomb.EInstallationType = EInstallationType.InstantBomb;
            suicidalBomb.Installer = this;

            suicidalBomb.Activate();
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(go, EPrefabType.InstantBomb, 5f);

            return EActionResult.Success;
        }

        /// <summary>
        /// The same instant bomb as SuicidalAttack, with a punch animation, plus 1 s of
        /// IsSeismicSlamming that blocks moves and other actions.
        /// </summary>
        public virtual EActionResult SeismicSlam(Block block, EOrientation eOri)
        {
            if (block == null)
            {
                return EActionResult.Failure;
            }

            if (CurrentBlock == null)
            {
                return EActionResult.Failure;
            }

            if (!block.Equals(CurrentBlock))
            {
                return EActionResult.Failure;
            }

            if (EOrientation != eOri)
            {
                return EActionResult.Failure;
            }

            if (IsPlayerDisable || IsTransformChanging || IsActionPerforming)
            {
                return EActionResult.Failure;
            }

            IsSeismicSlamming = true;

            m_animator.SetTrigger("T_Punch");

            var go = PrefabManager.Instance.GameObjectPool.GetGameObject(EPrefabType.InstantBomb);
            go.transform.position = transform.TransformPoint(PlayerCenterLocalPos) + Vector3.back;
            go.transform.eulerAngles = PlayerEulerAngles[(int)EOrientation];

            var suicidalBomb = go.GetComponent<InstantBomb>();
            suicidalBomb.EOrientation = EOrientation;
            suicidalBomb.Block = block;
            suicidalBomb.EInstallationType = EInstallationType.InstantBomb;
            suicidalBomb.Installer = this;

            suicidalBomb.Activate();
            PrefabManager.Instance.GameObjectPool.PutGameObjectDelayed(go, EPrefabType.InstantBomb, 5f);

            m_ieSeismicSlam = CoDelayTask(() =>
            {
                DicActionReset.Remove(m_ieSeismicSlam);
                IsSeismicSlamming = false;
            }, SeismicSlammingTime);

            DicActionReset.Add(m_ieSeismicSlam, () =>
            {
                IsSeismicSlamming = false;
            });

            StartCoroutine(m_ieSeismicSlam);

            return EActionResult.Success;
        }

        /// <summary>
        /// Every staged step in this class goes through here. WaitForSeconds uses scaled game time,
        /// so pausing or slowing Time.timeScale delays the stages too.
        /// </summary>
        protected IEnumerator CoDelayTask(Action action, float waitTime)
        {
            // With a wait of zero or less nothing is yielded, so the action runs synchronously
            // inside the StartCoroutine call, before the caller's next line.
            if (waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }

            action();
        }
    }
}

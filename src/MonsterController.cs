/*
 * Drives a GamePlayer that is not the user's as a monster through a Behave behaviour tree. Start
 * builds the BLMonsterTravel tree with this object as its agent. Update ticks that tree about
 * seven times a second and resets it whenever a tick ends in anything but Running. The tree calls
 * back into Tick, which routes to TickMonsterTravelTree; there the active action ID picks a check
 * or an action on AgentPlayer, and its bool result becomes Success or Failure. TargetBlock is
 * shared between FindTargetBlock, which picks a random map cell, and TrackTargetBlock, which steps
 * toward that cell and clears it on arrival.
 */
using System;
using System.Linq;
using UnityEngine;

using Behave.Runtime;
using Tree = Behave.Runtime.Tree;

using Bot12Enum;

using manager;

using block;

using game_player;

/// <summary>
/// Implements IAgent so the Behave runtime can call Tick, Reset and SelectTopPriority on this
/// object for the tree it owns.
/// </summary>
public class MonsterController : MonoBehaviour, IAgent
{
    /// <summary>
    /// Created in Start; Tick compares the calling tree against it, so any other sender gets
    /// Failure.
    /// </summary>
    Tree m_monsterTravelTree;

    /// <summary>
    /// The player this controller acts for; it must be set before the first Update, which reads it
    /// without a null check.
    /// </summary>
    public GamePlayer AgentPlayer { get; set; }

    /// <summary>
    /// Grid cell the monster walks toward, or null when none is chosen. FindTargetBlock sets it. It
    /// is cleared on arrival, when a blocking neighbour cannot be rotated past, and whenever the
    /// player is disabled.
    /// </summary>
    public Block TargetBlock { get; set; }

    void Start()
    {
        // Passing this makes the tree call back into this object's Tick with itself as sender.
        m_monsterTravelTree = BLMonsterTravel.InstantiateTree(BLMonsterTravel.TreeType.MosterTravelTree, this);
    }

    public BehaveResult Tick(Tree sender)
    {
        BehaveResult treeResult = BehaveResult.Failure;

        // Only the tree built in Start is handled; other senders fall through with the initial
        // Failure.
        if (sender.Equals(m_monsterTravelTree))
        {
            treeResult = this.TickMonsterTravelTree(sender);
        }

        return treeResult;
    }

    public void Reset(Tree sender)
    {
    }

    /// <summary>
    /// Always returns the first ID, so whichever option is listed first wins; an empty IDs array
    /// throws IndexOutOfRangeException.
    /// </summary>
    public int SelectTopPriority(Tree sender, params int[] IDs)
    {
        return IDs[0];
    }

    /// <summary>
    /// Seconds between tree ticks, 1/7 ≈ 0.143 s. Frames that only add time do not tick. At 60 fps
    /// (deltaTime ≈ 0.0167) tempTime passes 0.143 after nine frames and the tenth frame ticks, so
    /// the tree runs about six times a second.
    /// </summary>
    private float tickTime = 1f / 7f;
    private float tempTime = 0f;

    void Update()
    {
        // No AI runs for the player that is Game.UserGamePlayer.
        if (AgentPlayer.Equals(Game.UserGamePlayer))
        {
            return;
        }

        if (tempTime < tickTime)
        {
            tempTime += Time.deltaTime;
            return;
        }
        else
        {
            // Reset to zero rather than reduced by tickTime, so time left over from the crossing
            // frame is dropped.
            tempTime = 0f;
        }

        // A finished result, Success or Failure, restarts the tree from the start on the next
        // tick; Running is left alone.
        if (m_monsterTravelTree.Tick() != BehaveResult.Running)
        {
            m_monsterTravelTree.Reset();
        }
    }

    /****************************************
        AI - BLMonsterTravel
    ****************************************/
    public BehaveResult TickMonsterTravelTree(Tree sender)
    {
        // sender.ActiveID is cast to the action enum; a value matched by no case below leaves the
        // result at Failure.
        BLMonsterTravel.ActionType eActType = (BLMonsterTravel.ActionType)sender.ActiveID;
        BehaveResult treeResult = BehaveResult.Failure;

        // A disabled player aborts the whole tree and drops its target before any action runs. As
        // a result the IsPlayerDisable case below only sees an enabled player and yields Failure.
        if (AgentPlayer.IsPlayerDisable)
        {
            m_monsterTravelTree.Reset();
            TargetBlock = null;

            return BehaveResult.Failure;
        }

        switch (eActType)
        {
            case BLMonsterTravel.ActionType.IsPlayerDisable:
                {
                    if (AgentPlayer.IsPlayerDisable)
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.IsEnemyExistNearly:
                {
                    if (IsEnemyExistNearly())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.IsEnemyExistFar:
                {
                    if (IsEnemyExistFar())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.IsEnemyExistWithMe:
                {
                    if (IsEnemyExistWithMe())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.IsEnegyPackHave:
                {
                    if (IsEnegyPackHave())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            // Action cases give Success only when the player's action reports
            // EActionResult.Success, as checked in the helpers below.
            case BLMonsterTravel.ActionType.SeismicSlam:
                {
                    if (SeismicSlam())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.InstallBomb:
                {
                    if (InstallBomb())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.Wait:
                {
                    // Wait does nothing and always succeeds.
                    treeResult = BehaveResult.Success;
                }
                break;
            case BLMonsterTravel.ActionType.Turn:
                {
                    if (Turn())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.FindTargetBlock:
                {
                    if (FindTargetBlock())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
            case BLMonsterTravel.ActionType.TrackTargetBlock:
                {
                    if (TrackTargetBlock())
                    {
                        treeResult = BehaveResult.Success;
                    }
                    else
                    {
                        treeResult = BehaveResult.Failure;
                    }
                }
                break;
        }

        return treeResult;
    }

    /// <summary>
    /// Sweeps a sphere of radius 3.8 from the centre of the current block 3 units along +z. It
    /// succeeds if any hit carries a GamePlayer whose role is not Monster; unlike
    /// IsEnemyExistWithMe it counts dead players and ignores orientation. It fails without a
    /// current block.
    /// </summary>
    bool IsEnemyExistNearly()
    {
        if (AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        RaycastHit[] hits = Physics.SphereCastAll(AgentPlayer.CurrentBlock.transform.position, 3.8f,
            Vector3.forward, 3f);

        bool isEnemyExist = Array.Exists(hits, rh =>
        {
            GamePlayer otherGamePlayer = rh.transform.GetComponent<GamePlayer>();
            if (otherGamePlayer && otherGamePlayer.EPlayerRole != EPlayerRole.Monster)
            {
                return true;
            }

            return false;
        });

        return isEnemyExist;
    }

    /// <summary>
    /// Casts a long thin capsule of radius 0.8 through the half position on the side the player
    /// faces. The ends sit 3.8 × 3 = 11.4 units either side, so the segment is 22.8 units long. It
    /// lies along x when facing North or South and along y when facing East or West, and is swept 3
    /// units along +z.
    /// </summary>
    bool IsEnemyExistFar()
    {
        if (AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        Vector3 target = AgentPlayer.CurrentBlock.AdjacentHalfPositions[(int)AgentPlayer.EOrientation];

        Vector3 b;	// start of capsule
        Vector3 t;	// end of capsule
        // Inverting the mask makes the cast hit every layer except Character.
        int layerMask = 1 << LayerMask.NameToLayer("Character");
        layerMask = ~layerMask;

        // Both ends start at target, so an orientation matched by no case casts a sphere at that
        // point.
        b = t = target;
        switch (AgentPlayer.EOrientation)
        {
            case EOrientation.North:
                {
                    b = target + Vector3.right * 3.8f * 3f;
                    t = target + Vector3.left * 3.8f * 3f;
                }
                break;
            case EOrientation.East:
                {
                    b = target + Vector3.up * 3.8f * 3f;
                    t = target + Vector3.down * 3.8f * 3f;
                }
                break;
            case EOrientation.South:
                {
                    b = target + Vector3.right * 3.8f * 3f;
                    t = target + Vector3.left * 3.8f * 3f;
                }
                break;
            case EOrientation.West:
                {
                    b = target + Vector3.up * 3.8f * 3f;
                    t = target + Vector3.down * 3.8f * 3f;
                }
                break;
        }

        RaycastHit[] hits = Physics.CapsuleCastAll(b, t, 0.8f,
            Vector3.forward, 3f, layerMask);

        bool isEnemyExist = Array.Exists(hits, rh =>
        {
            GamePlayer otherGamePlayer = rh.transform.GetComponent<GamePlayer>();
            if (otherGamePlayer && otherGamePlayer.EPlayerRole != EPlayerRole.Monster)
            {
                return true;
            }

            return false;
        });

        return isEnemyExist;
    }

    /// <summary>
    /// Same shape as IsEnemyExistFar but only 1.9 units either side (3.8 total) and with no layer
    /// mask. A hit counts only for a living non-Monster GamePlayer that faces the same EOrientation
    /// as this monster.
    /// </summary>
    bool IsEnemyExistWithMe()
    {
        if (AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        Vector3 target = AgentPlayer.CurrentBlock.AdjacentHalfPositions[(int)AgentPlayer.EOrientation];

        Vector3 b;	// start of capsule
        Vector3 t;	// end of capsule

        b = t = target;
        switch (AgentPlayer.EOrientation)
        {
            case EOrientation.North:
                {
                    b = target + Vector3.right * 1.9f;
                    t = target + Vector3.left * 1.9f;
                }
                break;
            case EOrientation.East:
                {
                    b = target + Vector3.up * 1.9f;
                    t = target + Vector3.down * 1.9f;
                }
                break;
            case EOrientation.South:
                {
                    b = target + Vector3.right * 1.9f;
                    t = target + Vector3.left * 1.9f;
                }
                break;
            case EOrientation.West:
                {
                    b = target + Vector3.up * 1.9f;
                    t = target + Vector3.down * 1.9f;
                }
                break;
        }

        RaycastHit[] hits = Physics.CapsuleCastAll(b, t, 0.8f,
            Vector3.forward, 3f);

        bool isEnemyExist = Array.Exists(hits, rh =>
        {
            GamePlayer otherGamePlayer = rh.transform.GetComponent<GamePlayer>();
            if (otherGamePlayer && otherGamePlayer.EPlayerRole != EPlayerRole.Monster &&!otherGamePlayer.IsDead &&
                otherGamePlayer.EOrientation == AgentPlayer.EOrientation)
            {
                return true;
            }

            return false;
        });

        return isEnemyExist;
    }

    bool IsEnegyPackHave()
    {
        // True while the gained-item list holds any entry, whatever its item type.
        return AgentPlayer.LinkedListGainedEItemType.Count > 0;
    }

    /// <summary>
    /// Fails without a current block; any result other than EActionResult.Success, including
    /// Running, maps to false.
    /// </summary>
    bool SeismicSlam()
    {
        if (AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        EActionResult eActResult = AgentPlayer.SeismicSlam(AgentPlayer.CurrentBlock, AgentPlayer.EOrientation);
        if (eActResult == EActionResult.Success)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same pattern as SeismicSlam: only EActionResult.Success counts.
    /// </summary>
    bool InstallBomb()
    {
        if (AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        EActionResult eActResult = AgentPlayer.InstallBomb(AgentPlayer.CurrentBlock, AgentPlayer.EOrientation);
        if (eActResult == EActionResult.Success)
        {
            return true;
        }

        return false;
    }

    bool Turn()
    {
        if (AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        // Count stays as the direction when the block is neither clockwise nor anticlockwise
        // rotatable, and is passed to AgentPlayer.Turn as it is; success then depends on what that
        // call returns.
        ERotationalOrientation eRotOrientation = ERotationalOrientation.Count;
        if (AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.ClockwiseRotatable)
        {
            eRotOrientation = ERotationalOrientation.Clockwise;
        }
        else if (AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.AntiClockwiseRotatable)
        {
            eRotOrientation = ERotationalOrientation.Anticlockwise;
        }

        EActionResult eActResult = AgentPlayer.Turn(AgentPlayer.CurrentBlock, eRotOrientation);
        if (eActResult == EActionResult.Success)
        {
            return true;
        }

        return false;
    }

    bool FindTargetBlock()
    {
        // An existing target is kept, so a new one is drawn only after TrackTargetBlock clears it.
        if (TargetBlock != null)
        {
            return true;
        }

        // Random.Range with ints excludes its max, so x stays in 0..Width-1 and y in 0..Height-1.
        // The bounds checks that follow never fail.
        int x = UnityEngine.Random.Range(0, Game.Map.Width);
        int y = UnityEngine.Random.Range(0, Game.Map.Height);

        if (x < 0 || x >= Game.Map.Width)
        {
            return false;
        }

        if (y < 0 || y >= Game.Map.Height)
        {
            return false;
        }

        // An empty cell fails this tick; a later tick draws a new cell.
        if (Game.Map.Blocks[x, y] == null)
        {
            return false;
        }

        TargetBlock = Game.Map.Blocks[x, y];
        return true;
    }

    /// <summary>
    /// Moves one step toward TargetBlock per successful call, either by jumping to the neighbouring
    /// block or by turning the current block.
    /// </summary>
    bool TrackTargetBlock()
    {
        if (TargetBlock == null || AgentPlayer.CurrentBlock == null)
        {
            return false;
        }

        Vector2 deltaPos = Vector2.zero;

        // Deltas are counted in grid cells, taken from the integer X and Y of each block.
        deltaPos.x = TargetBlock.X - AgentPlayer.CurrentBlock.X;
        deltaPos.y = TargetBlock.Y - AgentPlayer.CurrentBlock.Y;

        // Integer deltas make this true only when both are zero, meaning the monster stands on the
        // target. The target is then cleared and the step fails, so FindTargetBlock draws a new
        // one.
        if (deltaPos.magnitude < 0.1f)
        {
            TargetBlock = null;
            return false;
        }

        EOrientation eOrientation = EOrientation.Count;

        // The axis with the larger distance wins. For dx = 2, dy = -3, |dx| < |dy| and dy is
        // negative, giving South. A tie such as dx = -2, dy = 2 falls to the last branch and moves
        // along x, here West.
        if (Mathf.Abs(deltaPos.x) < Mathf.Abs(deltaPos.y))
        {
            if (Mathf.Sign(deltaPos.y) > 0f)
            {
                eOrientation = EOrientation.North;
            }
            else
            {
                eOrientation = EOrientation.South;
            }
        }
        else if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
        {
            if (Mathf.Sign(deltaPos.x) > 0f)
            {
                eOrientation = EOrientation.East;
            }
            else
            {
                eOrientation = EOrientation.West;
            }
        }
        else
        {
            if (Mathf.Sign(deltaPos.x) > 0f)
            {
                eOrientation = EOrientation.East;
            }
            else
            {
                eOrientation = EOrientation.West;
            }
        }

        // With no neighbour in that direction the step fails without clearing the target.
        Block block = AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eOrientation];
        if (block != null)
        {
            // Jump availability depends on the way the player faces, its current block and the
            // wanted direction; when a jump is not available the current block is turned instead.
            bool isJumpable = Utilities.IsJumpAvailable(AgentPlayer.EOrientation,
                AgentPlayer.CurrentBlock, eOrientation);

            if (!isJumpable)
            {
                ERotationalOrientation eRotOrientation = ERotationalOrientation.Count;
                if (AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.ClockwiseRotatable)
                {
                    eRotOrientation = ERotationalOrientation.Clockwise;
                }
                else if (AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.AntiClockwiseRotatable)
                {
                    eRotOrientation = ERotationalOrientation.Anticlockwise;
                }

                // A block that cannot rotate drops the target and fails, so a new one is picked on
                // a later tick.
                if (eRotOrientation == ERotationalOrientation.Count)
                {
                    TargetBlock = null;
                    return false;
                }

                // A Turn result other than Success falls through to the final return false, and
                // the target is kept.
                EActionResult eActResult = AgentPlayer.Turn(AgentPlayer.CurrentBlock, eRotOrientation);
                if (eActResult == EActionResult.Success)
                {
                    return true;
                }
            }
            else
            {
                ERotationalOrientation eRotOrientation = ERotationalOrientation.Count;
                if (AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.ClockwiseRotatable)
                {
                    eRotOrientation = ERotationalOrientation.Clockwise;
                }
                else if (AgentPlayer.CurrentBlock.ERotatablity == ERotatablity.AntiClockwiseRotatable)
                {
                    eRotOrientation = ERotationalOrientation.Anticlockwise;
                }

                // The jump receives the current block's rotation direction, or Count when the
                // block has none, not the wanted EOrientation.
                EActionResult eActResult = AgentPlayer.Jump(AgentPlayer.CurrentBlock, eRotOrientation);
                if (eActResult == EActionResult.Success)
                {
                    return true;
                }
            }
        }
        else
        {
            return false;
        }

        return false;
    }
}

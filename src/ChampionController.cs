/*
 * Drives a computer-controlled champion by running a Behave behavior tree against one GamePlayer.
 * Awake maps each tree action ID to a private handler, Start builds the tree with this component
 * as its agent, and Update ticks the tree about every 0.1 seconds, resetting it whenever a tick
 * ends in anything but Running. Each tick reaches Tick, which looks up the handler for the active
 * node. Handlers either test the board (nearby enemies, bombs, pack and flower counts, order type)
 * or act through AgentPlayer (turn, jump, install a bomb, raise a flower, give an order). Find
 * handlers store targets in TargetItem, AllyFlower and AllyFullFlower, and the matching Is, Track,
 * Raise and GiveOrder handlers read them, failing while the target is null.
 */
using UnityEngine;
using System.Collections.Generic;
using game_player;
using upgrowth;
using item;
using installation;
using block;
using Behave.Runtime;
using System;
using Tree = Behave.Runtime.Tree;
using Resources = UnityEngine.Resources;

/// <summary>
/// Acts as the tree's IAgent: every leaf of the tree calls back into Tick, which dispatches to one
/// private handler returning Success, Failure or Running.
/// </summary>
public class ChampionController : MonoBehaviour, IAgent
{
    /// <summary>
    /// Built in Start, then ticked and reset only from Update.
    /// </summary>
    private Tree m_championBehaviorTree;
    /// <summary>
    /// Keyed by the tree's action IDs; Tick indexes it directly, so an active ID with no entry
    /// throws KeyNotFoundException instead of failing the node.
    /// </summary>
    private Dictionary<BLChampionBehavior.ActionType, System.Func<Tree, BehaveResult>> DicTreeHandler;

    /// <summary>
    /// Read without a null check by Update and by every handler, so it must be assigned before this
    /// component's first Update.
    /// </summary>
    public GamePlayer AgentPlayer { get; set; }
    /// <summary>
    /// Written by FindEnegyPackRed and read by TrackEnegyPackRed; cleared in Tick while the player
    /// is disabled.
    /// </summary>
    public Item TargetItem { get; set; }
    public Flower AllyFlower { get; set; }
    public Flower AllyFullFlower { get; set; }

    /// <summary>
    /// Seconds gathered since the last tree tick; Update compares it with tickTime.
    /// </summary>
    private float tempTime = 0f;
    /// <summary>
    /// Minimum seconds between tree ticks.
    /// </summary>
    private float tickTime = 0.1f;

    void Awake()
    {
        // Awake runs before Start, so the table is full before the tree built in Start can call
        // Tick.
        DicTreeHandler = new Dictionary<BLChampionBehavior.ActionType, Func<Tree, BehaveResult>>();
        DicTreeHandler.Add(BLChampionBehavior.ActionType.Turn, Turn);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.Idle, Idle);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.InstallBomb, InstallBomb);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.IsEnemyChampExistNearly, IsEnemyChampExistNearly);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.IsBombExistNearly, IsBombExistNearly);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.CheckEnegyPackCount, CheckEnegyPackCount);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.IsEnegyPackHave, IsEnegyPackHave);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.FindEnegyPackRed, FindEnegyPackRed);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.TrackEnegyPackRed, TrackEnegyPackRed);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.FindAllyFlower, FindAllyFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.IsOnAllyFlower, IsOnAllyFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.TrackAllyFlower, TrackAllyFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.RaiseAllyFlower, RaiseAllyFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.CheckAllyFullFlowerCount, CheckAllyFullFlowerCount);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.CheckOrderType, CheckOrderType);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.FindAllyFullFlower, FindAllyFullFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.IsOnAllyFullFlower, IsOnAllyFullFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.TrackAllyFullFlower, TrackAllyFullFlower);
        DicTreeHandler.Add(BLChampionBehavior.ActionType.GiveOrder, GiveOrder);
    }

    void Start()
    {
        // Passing this as the agent is what routes the tree's Tick, Reset and SelectTopPriority
        // calls to this component.
        m_championBehaviorTree = BLChampionBehavior.InstantiateTree(BLChampionBehavior.TreeType.ChampionBehaviorTree, this);
    }

    void Update()
    {
        // The local user's own player is not driven by the tree.
        if (this.AgentPlayer.Equals(Game.UserGamePlayer))
            return;

        // Time is added only while below tickTime, and the surplus is dropped on reset. At a
        // steady 0.0167 s per frame, six frames reach 0.1002, so the tree ticks on the seventh
        // frame, about every 0.117 s.
        if (tempTime < tickTime)
        {
            tempTime += Time.deltaTime;
            return;
        }
        tempTime = 0f;

        // A finished tree (Success or Failure) restarts from its root on the next tick; a Running
        // tree carries on from where it was.
        if(m_championBehaviorTree.Tick() != BehaveResult.Running)
            m_championBehaviorTree.Reset();
    }

    public BehaveResult Tick(Tree sender)
    {
        // A disabled player forgets all three targets, so once re-enabled the tree has to find
        // them again.
        if (AgentPlayer.IsPlayerDisable)
        {
            TargetItem = null;
            AllyFlower = null;
            AllyFullFlower = null;
            return BehaveResult.Failure;
        }
        
        // The tree reports the running leaf through ActiveID, which is cast straight to the action
        // enum.
        var type = (BLChampionBehavior.ActionType)sender.ActiveID;
        return DicTreeHandler[type].Invoke(sender);
    }

    /// <summary>
    /// Nothing is cleared here, so targets survive a tree reset and can be reused by the next pass.
    /// </summary>
    public void Reset(Tree sender)
    {
    }

    public int SelectTopPriority(Tree sender, params int[] IDs)
    {
        // Always picks the first candidate; an empty IDs array would throw.
        return IDs[0];
    }

    private BehaveResult Turn(Tree sender)
    {
        // The Unity object check fails the node when the player is on no block.
        if(AgentPlayer.CurrentBlock)
        {
            Bot12Enum.EActionResult result = Bot12Enum.EActionResult.Failure;
            // The turn direction comes from the block, not from the tree; a block with neither
            // rotatability leaves result at Failure.
            if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
            {
                result = AgentPlayer.Turn(AgentPlayer.CurrentBlock, 
                    Bot12Enum.ERotationalOrientation.Clockwise);
            }
            else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
            {
                result = AgentPlayer.Turn(AgentPlayer.CurrentBlock, 
                    Bot12Enum.ERotationalOrientation.Anticlockwise);
            }
            if (result == Bot12Enum.EActionResult.Success)
                return BehaveResult.Success;
            else
                return BehaveResult.Failure;
        }
        return BehaveResult.Failure;
    }

    private BehaveResult InstallBomb(Tree sender)
    {
        // A bomb is installed only on a block whose ListUpgrowth is empty, and it faces the
        // agent's current orientation.
        if(AgentPlayer.CurrentBlock && AgentPlayer.CurrentBlock.ListUpgrowth.Count == 0)
        {
            Bot12Enum.EActionResult result = AgentPlayer.InstallBomb(AgentPlayer.CurrentBlock,
                AgentPlayer.EOrientation);           
            if (result == Bot12Enum.EActionResult.Success)
                return BehaveResult.Success;
            else
                return BehaveResult.Failure;
        }
        return BehaveResult.Failure;
    }

    private BehaveResult Idle(Tree sender)
    {
        // Lets the tree pause by always succeeding.
        return BehaveResult.Success;
    }

    private BehaveResult IsEnemyChampExistNearly(Tree sender)
    {
        // Without a current block there is no facing cell to probe from.
        if (AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;

        int layerMask = 1 << LayerMask.NameToLayer("Character");
        layerMask = ~layerMask;

        // The probe is centred on the half-position of the current block on the side the agent
        // faces.
        var centerPos = AgentPlayer.CurrentBlock.AdjacentHalfPositions[(int)AgentPlayer.EOrientation];
        Vector3 capsuleStart = centerPos;
        Vector3 capsuleEnd = centerPos;
        // The capsule lies across the facing direction, 7.6 units (3.8 × 2) each way: along x for
        // North and South, along y for East and West. Any other orientation leaves both ends on
        // the centre, making the cast a sphere.
        switch (AgentPlayer.EOrientation)
        {
            case Bot12Enum.EOrientation.North:
            case Bot12Enum.EOrientation.South:
                {
                    capsuleStart = centerPos + Vector3.right * 3.8f * 2f;
                    capsuleEnd = centerPos + Vector3.left * 3.8f * 2f;
                }
                break;
            case Bot12Enum.EOrientation.East:
            case Bot12Enum.EOrientation.West:
                {
                    capsuleStart = centerPos + Vector3.up * 3.8f * 2f;
                    capsuleEnd = centerPos + Vector3.down * 3.8f * 2f;
                }
                break;
        }

        // Sweeps a capsule of radius 0.8 for 3 units along +z and returns every collider hit along
        // the way.
        var capsuleHits = Physics.CapsuleCastAll(capsuleStart, capsuleEnd, 0.8f, Vector3.forward, 3);

        bool exists = Array.Exists(capsuleHits, rh =>
        {
            GamePlayer gPlayer = rh.transform.GetComponent<GamePlayer>();
            // A hit counts only when it carries a GamePlayer with a different GooglePlayerIndex
            // whose role is Champion; team-mates that are not champions and the agent itself are
            // ignored.
            if (gPlayer && !gPlayer.GooglePlayerIndex.Equals(AgentPlayer.GooglePlayerIndex)
                && gPlayer.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
                return true;
            else
                return false;
        });

        if (exists)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;
    }

    private BehaveResult IsBombExistNearly(Tree sender)
    {
        if (AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;

        // FindObjectsOfTypeAll also returns inactive objects, so the next line keeps only bombs
        // whose own GameObject is active.
        Bomb[] bombs = Resources.FindObjectsOfTypeAll<Bomb>();
        bombs = Array.FindAll(bombs, b => b.gameObject.activeSelf);

        bool exists = Array.Exists(bombs, b => {
            // Each bomb is probed the same way as the enemy check, but from its own block and
            // orientation: a 15.2-unit capsule across the bomb's facing side.
            var bombCenterPos = b.Block.AdjacentHalfPositions[(int)b.EOrientation];

            Vector3 capsuleStart = bombCenterPos;
            Vector3 capsuleEnd = bombCenterPos;
            switch (b.EOrientation)
            {
                case Bot12Enum.EOrientation.North:
                case Bot12Enum.EOrientation.South:
                    {
                        capsuleStart = bombCenterPos + Vector3.right * 3.8f * 2f;
                        capsuleEnd = bombCenterPos + Vector3.left * 3.8f * 2f;
                    }
                    break;
                case Bot12Enum.EOrientation.East:
                case Bot12Enum.EOrientation.West:
                    {
                        capsuleStart = bombCenterPos + Vector3.up * 3.8f * 2f;
                        capsuleEnd = bombCenterPos + Vector3.down * 3.8f * 2f;
                    }
                    break;
            }

            var capsuleHits = Physics.CapsuleCastAll(capsuleStart, capsuleEnd,
                0.8f, Vector3.forward, 3);

            // The node succeeds as soon as any bomb's capsule touches this agent's GamePlayer;
            // other players in the capsule do not matter.
            bool isAgentHit = Array.Exists(capsuleHits, rh =>
            {
                GamePlayer gPlayer = rh.transform.GetComponent<GamePlayer>();
                if (AgentPlayer.Equals(gPlayer))
                    return true;
                else
                    return false;
            });

            return isAgentHit;                                   
        });

        if (exists)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;       
    }

    private BehaveResult CheckEnegyPackCount(Tree sender)
    {
        // The tree supplies a float threshold and a comparison word. With parameter 2.4 and "LT",
        // the threshold rounds to 2, so a count of 1 succeeds and a count of 2 fails.
        int param = Mathf.RoundToInt(sender.ActiveFloatParameter);
        int count = AgentPlayer.LinkedListGainedEItemType.Count;
        // An operator other than LT, LTEQ, EQ, GT or GTEQ fails the node.
        if (sender.ActiveStringParameter.Equals("LT"))
        {
            return (count < param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("LTEQ"))
        {
            return (count <= param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("EQ"))
        {
            return (count == param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("GT"))
        {
            return (count > param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("GTEQ"))
        {
            return (count >= param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else
            return BehaveResult.Failure;
    }

    private BehaveResult IsEnegyPackHave(Tree sender)
    {
        // Succeeds while the agent holds at least one gained pack.
        if (AgentPlayer.LinkedListGainedEItemType.Count > 0)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;
    }

    private BehaveResult FindEnegyPackRed(Tree sender)
    {
        float mDistance = Mathf.Infinity;
        Item selectedItem = null;
        // Scans all items for the nearest unconsumed EnegyPackRed; ties keep the one met first,
        // since only a strictly shorter distance replaces it.
        foreach (KeyValuePair<int, Item> pair in Game.DicItem)
        {
            Item item = pair.Value;
            if (!item.IsConsumed && item.EItemType == Bot12Enum.EItemType.EnegyPackRed)
            {
                // Distance is in world space between the agent and the item's block, not in grid
                // cells.
                float distance = Vector3.Distance(AgentPlayer.transform.position, item.Block.transform.position);
                if (distance < mDistance)
                {
                    mDistance = distance;
                    selectedItem = item;
                }
            }
        }
        if (selectedItem != null)
        {
            // A target is stored only on success; a failed search leaves any earlier TargetItem in
            // place.
            this.TargetItem = selectedItem;
            return BehaveResult.Success;
        }       
        return BehaveResult.Failure;
    }

    private BehaveResult TrackEnegyPackRed(Tree sender)
    {
        // Fails when there is no target, the target is already consumed, or the agent stands on no
        // block.
        if (TargetItem == null || TargetItem.IsConsumed || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        // Gap is measured in grid cells from the agent's block to the target's block.
        Vector2 gap = Vector2.zero;
        gap.x = TargetItem.Block.X - AgentPlayer.CurrentBlock.X;
        gap.y = TargetItem.Block.Y - AgentPlayer.CurrentBlock.Y;
        // A gap under 0.1 means both sit on the same block.
        if (gap.magnitude < 0.1f)
        {
            // On the target's block, the node fails once the agent faces the same way as the item;
            // until then each tick turns it clockwise by one step.
            if (AgentPlayer.EOrientation == TargetItem.EOrientation)
                return BehaveResult.Failure;
            else
            {
                Bot12Enum.EActionResult turnResult = AgentPlayer.Turn(AgentPlayer.CurrentBlock, Bot12Enum.ERotationalOrientation.Clockwise);
                if (turnResult == Bot12Enum.EActionResult.Success)
                    return BehaveResult.Success;
                else
                    return BehaveResult.Failure;
            }
        }
        else
        {
            // The step direction follows the larger grid gap. For gap (2, -5), |2| < |5| and y is
            // negative, so South; for (4, 1), East.
            Bot12Enum.EOrientation eOrientation = Bot12Enum.EOrientation.Count;
            if (Mathf.Abs(gap.x) < Mathf.Abs(gap.y))
            {//longitudinal orientation
                if (Mathf.Sign(gap.y) > 0f)
                    eOrientation = Bot12Enum.EOrientation.North;
                else
                    eOrientation = Bot12Enum.EOrientation.South;
            }
            else if (Mathf.Abs(gap.x) > Mathf.Abs(gap.y))
            {//transverse orientation
                if (Mathf.Sign(gap.x) > 0f)
                    eOrientation = Bot12Enum.EOrientation.East;
                else
                    eOrientation = Bot12Enum.EOrientation.West;
            }
            else if (Mathf.Sign(gap.x) > 0f)
            {//diagonal orientation
                // With equal gaps the horizontal sign decides: (3, 3) goes East and (-3, 3) goes
                // West.
                eOrientation = Bot12Enum.EOrientation.East;
            }
            else
            {
                eOrientation = Bot12Enum.EOrientation.West;
            }
            // No neighbour in the chosen direction fails the node rather than trying another
            // route.
            Block adjacentBlock = AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eOrientation];
            if (adjacentBlock != null)
            {
                // When the jump toward that neighbour is not allowed from the current facing, the
                // agent turns on the spot instead and tries again on a later tick.
                if (!Utilities.IsJumpAvailable(AgentPlayer.EOrientation, AgentPlayer.CurrentBlock, eOrientation))
                {                    
                    Bot12Enum.ERotationalOrientation eRotational = Bot12Enum.ERotationalOrientation.Count;
                    if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
                        eRotational = Bot12Enum.ERotationalOrientation.Clockwise;
                    else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
                        eRotational = Bot12Enum.ERotationalOrientation.Anticlockwise;
                    // Turning requires a rotatable block. A block that is neither clockwise nor
                    // anticlockwise rotatable fails the tracking.
                    if (eRotational == Bot12Enum.ERotationalOrientation.Count)
                        return BehaveResult.Failure;
                    Bot12Enum.EActionResult turnResult = AgentPlayer.Turn(AgentPlayer.CurrentBlock, eRotational);
                    if (turnResult == Bot12Enum.EActionResult.Success)
                        return BehaveResult.Success;
                }
                else
                {
                    Bot12Enum.ERotationalOrientation eRotational = Bot12Enum.ERotationalOrientation.Count;
                    if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
                        eRotational = Bot12Enum.ERotationalOrientation.Clockwise;
                    else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
                        eRotational = Bot12Enum.ERotationalOrientation.Anticlockwise;
                    Bot12Enum.EActionResult moveResult = AgentPlayer.Jump(AgentPlayer.CurrentBlock, eRotational);
                    if (moveResult == Bot12Enum.EActionResult.Success)
                        return BehaveResult.Failure;
                }
            }
            else
            {
                return BehaveResult.Failure;
            }
            return BehaveResult.Failure;
        }
    }

    private BehaveResult FindAllyFlower(Tree sender)
    {
        float mDistance = Mathf.Infinity;
        Flower selectedFlower = null;
        // Picks the nearest flower that is not yet full-grown; full-grown flowers are left to
        // FindAllyFullFlower.
        foreach (Flower flower in AgentPlayer.SharedHashSetFlower)
        {
            float distance = Vector3.Distance(AgentPlayer.transform.position, flower.Block.transform.position);
            // A strictly shorter distance is needed to replace the pick, so on a tie the first
            // flower the set yields wins.
            if (flower.IsFullGrown || distance >= mDistance)
                continue;
            mDistance = distance;
            selectedFlower = flower;
        }
        // As with packs, a failed search keeps the previous AllyFlower.
        if (selectedFlower != null)
        {
            AllyFlower = selectedFlower;
            return BehaveResult.Success;
        }
        else
        {
            return BehaveResult.Failure;
        }
    }

    private BehaveResult IsOnAllyFlower(Tree sender)
    {
        if (AllyFlower == null || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        // Arrival is judged by equal grid coordinates, not by world distance.
        if (AllyFlower.Block.X == AgentPlayer.CurrentBlock.X && AllyFlower.Block.Y == AgentPlayer.CurrentBlock.Y)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;
    }

    private BehaveResult TrackAllyFlower(Tree sender)
    {
        // Moves one step per tick toward AllyFlower with the same direction rules as
        // TrackEnegyPackRed.
        if (AllyFlower == null || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        Vector2 gap = Vector2.zero;
        gap.x = AllyFlower.Block.X - AgentPlayer.CurrentBlock.X;
        gap.y = AllyFlower.Block.Y - AgentPlayer.CurrentBlock.Y;
        // Being already on the flower fails this node, so the tree has to use IsOnAllyFlower to
        // detect arrival.
        if (gap.magnitude < 0.1f)                    
            return BehaveResult.Failure;

        Bot12Enum.EOrientation eOrientation = Bot12Enum.EOrientation.Count;
        if (Mathf.Abs(gap.x) < Mathf.Abs(gap.y))
        {//longitudinal orientation
            if (Mathf.Sign(gap.y) > 0f)
                eOrientation = Bot12Enum.EOrientation.North;
            else
                eOrientation = Bot12Enum.EOrientation.South;
        }
        else if (Mathf.Abs(gap.x) > Mathf.Abs(gap.y))
        {//transverse orientation
            if (Mathf.Sign(gap.x) > 0f)
                eOrientation = Bot12Enum.EOrientation.East;
            else
                eOrientation = Bot12Enum.EOrientation.West;
        }
        else if (Mathf.Sign(gap.x) > 0f)
        {//diagonal orientation
            eOrientation = Bot12Enum.EOrientation.East;
        }
        else
        {
            eOrientation = Bot12Enum.EOrientation.West;
        }

        // The chosen neighbour must exist; a board edge in that direction fails the node.
        Block adjacentBlock = AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eOrientation];
        if(adjacentBlock != null)
        {
            // A disallowed jump turns the agent on its block in the block's own rotation
            // direction, and a non-rotatable block fails.
            if (!Utilities.IsJumpAvailable(AgentPlayer.EOrientation, AgentPlayer.CurrentBlock, eOrientation))
            {
                Bot12Enum.ERotationalOrientation eRotational = Bot12Enum.ERotationalOrientation.Count;
                if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Clockwise;
                else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Anticlockwise;
                if (eRotational == Bot12Enum.ERotationalOrientation.Count)
                    return BehaveResult.Failure;
                Bot12Enum.EActionResult turnResult = AgentPlayer.Turn(AgentPlayer.CurrentBlock, eRotational);
                if (turnResult == Bot12Enum.EActionResult.Success)
                    return BehaveResult.Success;
            }
            else
            {
                // Otherwise the agent jumps, and a successful jump succeeds so the tree can track
                // again on the next tick.
                Bot12Enum.ERotationalOrientation eRotational = Bot12Enum.ERotationalOrientation.Count;
                if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Clockwise;
                else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Anticlockwise;
                Bot12Enum.EActionResult moveResult = AgentPlayer.Jump(AgentPlayer.CurrentBlock, eRotational);
                if (moveResult == Bot12Enum.EActionResult.Success)
                    return BehaveResult.Success;
            }
        }
        else
        {
            return BehaveResult.Failure;
        }
        return BehaveResult.Failure;        
    }

    private BehaveResult RaiseAllyFlower(Tree sender)
    {
        if (AllyFlower == null || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        // Raises the flower at AllyFlower's block; the node result mirrors the action result.
        Bot12Enum.EActionResult result = AgentPlayer.RaiseFlower(AllyFlower.Block);
        if (result == Bot12Enum.EActionResult.Success)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;
    }

    private BehaveResult CheckAllyFullFlowerCount(Tree sender)
    {
        int param = Mathf.RoundToInt(sender.ActiveFloatParameter);
        int count = 0;
        // Counts full-grown flowers in the shared set, then applies the same operator words as
        // CheckEnegyPackCount.
        foreach (Flower flower in AgentPlayer.SharedHashSetFlower)
        {
            if (flower.IsFullGrown)
                count += 1;
        }
        // With parameter 1 and "GTEQ", one or more full-grown flowers succeed; an unknown operator
        // fails.
        if (sender.ActiveStringParameter.Equals("LT"))
        {
            return (count < param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("LTEQ"))
        {
            return (count <= param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("EQ"))
        {
            return (count == param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("GT"))
        {
            return (count > param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else if (sender.ActiveStringParameter.Equals("GTEQ"))
        {
            return (count >= param) ? BehaveResult.Success : BehaveResult.Failure;
        }
        else
            return BehaveResult.Failure;
    }

    private BehaveResult CheckOrderType(Tree sender)
    {
        // Any string other than Expansion, Occupation or Attack keeps the SuicidalAttack default.
        Bot12Enum.EOrderType eOrderType = Bot12Enum.EOrderType.SuicidalAttack;
        if (sender.ActiveStringParameter.Equals("Expansion"))
        {
            eOrderType = Bot12Enum.EOrderType.TerritorialExpansion;
        }
        else if (sender.ActiveStringParameter.Equals("Occupation"))
        {
            eOrderType = Bot12Enum.EOrderType.TerritorialOccupation;
        }
        else if (sender.ActiveStringParameter.Equals("Attack"))
        {
            eOrderType = Bot12Enum.EOrderType.SuicidalAttack;
        }

        // Succeeds only when the shared order type equals the one named by the tree.
        if (AgentPlayer.SharedEOrderType == eOrderType)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;
    }

    private BehaveResult FindAllyFullFlower(Tree sender)
    {
        // An existing target is kept without checking whether it is still full-grown; GiveOrder
        // clears it.
        if(AllyFullFlower != null)    
            return BehaveResult.Success;

        float mDistance = Mathf.Infinity;
        Flower selectedFlower = null;
        foreach (Flower flower in AgentPlayer.SharedHashSetFlower)
        {
            float distance = Vector3.Distance(AgentPlayer.transform.position, flower.Block.transform.position);
            // Only full-grown flowers qualify, and the nearest by world distance wins.
            if (!flower.IsFullGrown || distance >= mDistance)
                continue;
            mDistance = distance;
            selectedFlower = flower;
        }
        if (selectedFlower != null)
        {            
            AllyFullFlower = selectedFlower;
            return BehaveResult.Success;
        }
        else
        {
            return BehaveResult.Failure;
        }
    }

    private BehaveResult IsOnAllyFullFlower(Tree sender)
    {
        // Same grid-coordinate arrival test as IsOnAllyFlower, against the full-grown target.
        if (AllyFullFlower == null || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        if (AllyFullFlower.Block.X == AgentPlayer.CurrentBlock.X && AllyFullFlower.Block.Y == AgentPlayer.CurrentBlock.Y)
            return BehaveResult.Success;
        else
            return BehaveResult.Failure;
    }

    private BehaveResult TrackAllyFullFlower(Tree sender)
    {
        if (AllyFullFlower == null || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        Vector2 gap = Vector2.zero;
        gap.x = AllyFullFlower.Block.X - AgentPlayer.CurrentBlock.X;
        gap.y = AllyFullFlower.Block.Y - AgentPlayer.CurrentBlock.Y;
        // Already standing on the target fails; the movement rules below match TrackAllyFlower.
        if (gap.magnitude < 0.1f)
            return BehaveResult.Failure;

        Bot12Enum.EOrientation eOrientation = Bot12Enum.EOrientation.Count;
        if (Mathf.Abs(gap.x) < Mathf.Abs(gap.y))
        {//longitudinal orientation
            if (Mathf.Sign(gap.y) > 0f)
                eOrientation = Bot12Enum.EOrientation.North;
            else
                eOrientation = Bot12Enum.EOrientation.South;
        }
        else if (Mathf.Abs(gap.x) > Mathf.Abs(gap.y))
        {//transverse orientation
            if (Mathf.Sign(gap.x) > 0f)
                eOrientation = Bot12Enum.EOrientation.East;
            else
                eOrientation = Bot12Enum.EOrientation.West;
        }
        else if (Mathf.Sign(gap.x) > 0f)
        {//diagonal orientation
            eOrientation = Bot12Enum.EOrientation.East;
        }
        else
        {
            eOrientation = Bot12Enum.EOrientation.West;
        }

        // A missing neighbour or a non-rotatable block fails; a successful turn or jump succeeds.
        Block adjacentBlock = AgentPlayer.CurrentBlock.AdjacentBlocks[(int)eOrientation];
        if (adjacentBlock != null)
        {
            if (!Utilities.IsJumpAvailable(AgentPlayer.EOrientation, AgentPlayer.CurrentBlock, eOrientation))
            {
                Bot12Enum.ERotationalOrientation eRotational = Bot12Enum.ERotationalOrientation.Count;
                if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Clockwise;
                else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Anticlockwise;
                if (eRotational == Bot12Enum.ERotationalOrientation.Count)
                    return BehaveResult.Failure;
                Bot12Enum.EActionResult turnResult = AgentPlayer.Turn(AgentPlayer.CurrentBlock, eRotational);
                if (turnResult == Bot12Enum.EActionResult.Success)
                    return BehaveResult.Success;
            }
            else
            {
                Bot12Enum.ERotationalOrientation eRotational = Bot12Enum.ERotationalOrientation.Count;
                if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.ClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Clockwise;
                else if (AgentPlayer.CurrentBlock.ERotatablity == Bot12Enum.ERotatablity.AntiClockwiseRotatable)
                    eRotational = Bot12Enum.ERotationalOrientation.Anticlockwise;
                Bot12Enum.EActionResult moveResult = AgentPlayer.Jump(AgentPlayer.CurrentBlock, eRotational);
                if (moveResult == Bot12Enum.EActionResult.Success)
                    return BehaveResult.Success;
            }
        }
        else
        {
            return BehaveResult.Failure;
        }
        return BehaveResult.Failure;
    }

    private BehaveResult GiveOrder(Tree sender)
    {
        // Needs both a full-grown target and a current block.
        if (AllyFullFlower == null || AgentPlayer.CurrentBlock == null)
            return BehaveResult.Failure;
        // Issues the order that follows the current shared order type, as given by
        // Utilities.NextOrderType, at the full-grown flower's block.
        Bot12Enum.EActionResult result = AgentPlayer.GiveOrder(AllyFullFlower.Block, 
            Utilities.NextOrderType(AgentPlayer.SharedEOrderType));
        if(result == Bot12Enum.EActionResult.Success)
        {
            // Clearing the target makes FindAllyFullFlower search afresh rather than reuse the
            // flower just ordered.
            AllyFullFlower = null;
            return BehaveResult.Success;
        }
        else
            return BehaveResult.Failure;
    }
}

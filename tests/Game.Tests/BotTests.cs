// The bots of the match against the bot: each tree, built as GameManager's fake match builds it and
// ticked through its controller, reaches the handler its situation calls for; then the rules of
// the Behave runtime stand-in those trees rest on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Behave.Runtime;
using block;
using Bot12Enum;
using game_player;
using installation;
using upgrowth;
using UnityEngine;
using Xunit;
using Actions = BLMonsterTravel.ActionType;

public class BotTests
{
    GameHost host;
    GamePlayer user, bot;

    // The bot match with every bot at rest; the test sets its units out, then wakes the one
    // controller under test, so nothing else moves them.
    T Match<T>(EPlayerRole role) where T : MonoBehaviour
    {
        host = TestSupport.BotMatch(out StringWriter log);
        user = Game.UserGamePlayer;
        bot = Game.DicDicGamePlayer.Values.Select(d => d[0]).First(gp => gp != user);
        foreach (MonoBehaviour c in Object.FindObjectsOfType<ChampionController>().Concat<MonoBehaviour>(Object.FindObjectsOfType<GamePlayerContoller>()).Concat(Object.FindObjectsOfType<MonsterController>()))
            c.enabled = false;
        Assert.True(TestSupport.RunUntil(host, () => !bot.IsPlayerDisable && !user.IsPlayerDisable));
        return Game.DicDicGamePlayer[bot.ParticipantID].Values.First(gp => gp.EPlayerRole == role).GetComponent<T>();
    }

    // Once the unit is still (no move or action under way), it is taken off and set on the block.
    void Place(GamePlayer unit, Block block, EOrientation ori = EOrientation.North)
    {
        Assert.True(TestSupport.RunUntil(host, () => !unit.IsTransformChanging && !unit.IsActionPerforming && !unit.IsDying && !unit.IsRespawning));
        unit.IsDead = true;
        Assert.Equal(EActionResult.Success, unit.Respawn(block, ori));
        Assert.True(TestSupport.RunUntil(host, () => !unit.IsPlayerDisable));
    }

    void GiveRedPack(GamePlayer unit)
    {
        Assert.Equal(EActionResult.Success, unit.GainItem(Game.DicItem.Values.First(i => !i.IsConsumed && i.EItemType == EItemType.EnegyPackRed)));
    }

    [Fact]
    public void ChampionOnFullFlowerGivesTheNextOrder()
    {
        ChampionController controller = Match<ChampionController>(EPlayerRole.Champion);
        // No bomb or enemy champion near, three full flowers and an attack order: the command tree
        // gives the order that follows it, from the flower the champion stands on.
        foreach (Flower f in bot.SharedHashSetFlower) f.CurrentGrowthAmount = 100f;
        bot.SharedEOrderType = EOrderType.SuicidalAttack;
        Place(bot, bot.SharedHashSetFlower.First().Block);
        controller.enabled = true;

        Assert.True(TestSupport.RunUntil(host, () => bot.SharedEOrderType == EOrderType.TerritorialOccupation, 10));
        host.Stop();
    }

    [Fact]
    public void AttackMinionOnEnemyFacingItsWayAttacks()
    {
        GamePlayerContoller controller = Match<GamePlayerContoller>(EPlayerRole.Minion);
        GamePlayer minion = controller.AgentPlayer;
        bot.SharedEOrderType = EOrderType.SuicidalAttack;
        Block block = Game.Map.Blocks[5, 3];
        Place(user, block);
        Place(minion, block);
        controller.enabled = true;

        Assert.True(TestSupport.RunUntil(host, () => user.IsDead, 10));
        Assert.Contains(Object.FindObjectsOfType<InstantBomb>(), b => b.Installer == minion);
        host.Stop();
    }

    [Fact]
    public void OccupationMinionWithRedPackTakesTheEnemyFlower()
    {
        GamePlayerContoller controller = Match<GamePlayerContoller>(EPlayerRole.Minion);
        GamePlayer minion = controller.AgentPlayer;
        bot.SharedEOrderType = EOrderType.TerritorialOccupation;
        // The target is the enemy flower nearest the side's champion: the one it stands on.
        Flower target = user.SharedHashSetFlower.First(f => f.Block != user.CurrentBlock);
        Place(bot, target.Block);
        Place(minion, target.Block);
        GiveRedPack(minion);
        controller.enabled = true;

        Assert.True(TestSupport.RunUntil(host, () => bot.SharedHashSetFlower.Contains(target), 10));
        Assert.Equal(bot.GooglePlayerIndex, target.GooglePlayerIndex);
        Assert.Empty(minion.LinkedListGainedEItemType);
        host.Stop();
    }

    [Fact]
    public void ExpansionMinionWithRedPackPlantsBabyFlowerBesideOwnFlower()
    {
        GamePlayerContoller controller = Match<GamePlayerContoller>(EPlayerRole.Minion);
        GamePlayer minion = controller.AgentPlayer;
        bot.SharedEOrderType = EOrderType.TerritorialExpansion;
        Block home = Game.Map.DicDicStartingBlock[bot.GooglePlayerIndex][0];
        Place(minion, home);
        GiveRedPack(minion);
        var before = new HashSet<Flower>(bot.SharedHashSetFlower);
        controller.enabled = true;

        Assert.True(TestSupport.RunUntil(host, () => controller.AI_Controller.BabeFlower != null, 15));
        Flower baby = controller.AI_Controller.BabeFlower;
        Assert.DoesNotContain(baby, before);
        Assert.Contains(baby.Block, home.AdjacentBlocks);
        Assert.Contains(baby, bot.SharedHashSetFlower);
        host.Stop();
    }

    [Fact]
    public void MonsterWithEnemyOnItsBlockSlams()
    {
        MonsterController controller = Match<MonsterController>(EPlayerRole.Monster);
        GamePlayer monster = controller.AgentPlayer;
        Block block = Game.Map.Blocks[5, 3];
        Place(user, block);
        Place(monster, block);
        controller.enabled = true;

        Assert.True(TestSupport.RunUntil(host, () => monster.IsSeismicSlamming, 10));
        Assert.Contains(Object.FindObjectsOfType<InstantBomb>(), b => b.Installer == monster);
        host.Stop();
    }

    [Fact]
    public void MonsterOnABlockThatCannotTurnTowardItsTargetPicksAnother()
    {
        MonsterController controller = Match<MonsterController>(EPlayerRole.Monster);
        GamePlayer monster = controller.AgentPlayer;
        Block block = Game.Map.Blocks[5, 3];
        Place(monster, block);
        block.ERotatablity = ERotatablity.Disable;
        Block target = Game.Map.Blocks[8, 3];
        controller.TargetBlock = target;
        controller.enabled = true;

        Assert.True(TestSupport.RunUntil(host, () => controller.TargetBlock != target, 5));
        host.Stop();
    }

    // An agent for the runtime rules: answers each action from a table (Failure when absent) and
    // writes down what the tree asked of it (a finished action is also reset).
    class TraceAgent : IAgent
    {
        public readonly Dictionary<Actions, BehaveResult> Answers = new Dictionary<Actions, BehaveResult>();
        public readonly List<string> Trace = new List<string>();
        public bool ResetDuringTrack;
        public IEnumerable<string> Ticks { get { return Trace.Where(t => !t.StartsWith("reset")); } }

        public BehaveResult Tick(Tree sender)
        {
            var id = (Actions)sender.ActiveID;
            Trace.Add(id.ToString());
            if (id == Actions.TrackTargetBlock && ResetDuringTrack)
            {
                ResetDuringTrack = false;
                sender.Reset();
                Trace.Add("ticked on");
            }
            return Answers.TryGetValue(id, out BehaveResult r) ? r : BehaveResult.Failure;
        }

        public void Reset(Tree sender) { Trace.Add("reset " + (Actions)sender.ActiveID); }
        public int SelectTopPriority(Tree sender, params int[] IDs) { return IDs[0]; }
    }

    static (TraceAgent, Tree) MonsterTree()
    {
        var agent = new TraceAgent();
        return (agent, BLMonsterTravel.InstantiateTree(BLMonsterTravel.TreeType.MosterTravelTree, agent));
    }

    [Fact]
    public void ResetAskedForDuringTickRunsAfterIt()
    {
        var (agent, tree) = MonsterTree();
        agent.Answers[Actions.FindTargetBlock] = BehaveResult.Success;
        agent.Answers[Actions.TrackTargetBlock] = BehaveResult.Running;
        agent.ResetDuringTrack = true;

        Assert.Equal(BehaveResult.Running, tree.Tick());
        // The running action finished its tick, then the reset reached it; the next tick starts
        // from the root instead of resuming it.
        Assert.Equal(new[] { "TrackTargetBlock", "ticked on", "reset TrackTargetBlock" }, agent.Trace.TakeLast(3));
        agent.Trace.Clear();
        tree.Tick();
        Assert.Equal("IsPlayerDisable", agent.Trace[0]);
    }

    [Fact]
    public void SelectorMovesToNextChildOnFailure()
    {
        var (agent, tree) = MonsterTree();
        agent.Answers[Actions.Wait] = BehaveResult.Success;

        Assert.Equal(BehaveResult.Success, tree.Tick());
        Assert.Equal(new[] { "IsPlayerDisable", "IsEnemyExistWithMe", "IsEnemyExistNearly", "IsEnemyExistFar", "FindTargetBlock", "Wait" }, agent.Ticks);
    }

    [Fact]
    public void SequenceStopsAtFirstFailure()
    {
        var (agent, tree) = MonsterTree();
        agent.Answers[Actions.IsEnemyExistNearly] = BehaveResult.Success;
        agent.Answers[Actions.InstallBomb] = BehaveResult.Success;
        agent.Answers[Actions.Wait] = BehaveResult.Success;

        // No pack: the bomb sequence stops before InstallBomb and the selector goes on to Wait.
        tree.Tick();
        Assert.DoesNotContain("InstallBomb", agent.Ticks);
        Assert.Equal("Wait", agent.Ticks.Last());

        // With a pack the whole sequence runs, and its success ends the selector there.
        agent.Answers[Actions.IsEnegyPackHave] = BehaveResult.Success;
        agent.Trace.Clear();
        Assert.Equal(BehaveResult.Success, tree.Tick());
        Assert.Equal(new[] { "IsEnemyExistNearly", "IsEnegyPackHave", "InstallBomb" }, agent.Ticks.Skip(2));
    }
}

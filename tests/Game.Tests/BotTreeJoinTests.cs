// The build's join of the generated trees, the Behave stand-in and the game's controllers: a
// tree ticked with a controller as its agent reaches that controller's handlers.
using System.IO;
using System.Linq;
using Bot12Enum;
using game_player;
using Xunit;

public class BotTreeJoinTests
{
    [Fact]
    public void AttackTreeTickedWithChampionControllerInstallsBombNextToEnemyChampion()
    {
        GameHost host = TestSupport.BotMatch(out StringWriter log);
        GamePlayer user = Game.UserGamePlayer;
        GamePlayer bot = Game.DicDicGamePlayer.Values.Select(d => d[0]).First(gp => gp != user);
        ChampionController controller = bot.GetComponent<ChampionController>();
        controller.enabled = false;

        // The bot faces north on an empty block; the user's champion stands just across that edge.
        block.Block empty = Game.Map.Blocks[5, 3];
        Assert.True(TestSupport.RunUntil(host, () => !bot.IsPlayerDisable && !user.IsPlayerDisable));
        bot.IsDead = user.IsDead = true;
        bot.Respawn(empty, EOrientation.North);
        user.Respawn(empty.AdjacentBlocks[(int)EOrientation.North], EOrientation.South);
        Assert.True(TestSupport.RunUntil(host, () => !bot.IsPlayerDisable));
        bot.GainItem(Game.DicItem.Values.First(i => !i.IsConsumed));
        Assert.Single(bot.LinkedListGainedEItemType);

        var tree = BLChampionBehavior.InstantiateTree(BLChampionBehavior.TreeType.AttackTree, controller);
        tree.Tick();
        Assert.Empty(bot.LinkedListGainedEItemType);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<installation.Bomb>(), b => b.Installer == bot);
        host.Stop();
    }
}

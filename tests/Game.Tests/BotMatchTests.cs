// The match against the bot as a user plays it through Host: sign-in, Match with nobody else,
// the controls, the match's end with its result, ad, rate prompt and replay; then the rules
// these rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Bot12Enum;
using game_player;
using manager;
using UnityEngine;
using Xunit;

public class BotMatchTests
{
    /// <summary>
    /// Sends json as the ReqData field of a form POST to the given server page. It blocks on
    /// .Result until the reply body is read, so callers get the text in one synchronous call.
    /// </summary>
    static string Post(GameServerProcess server, string page, string json)
    {
        using var client = new HttpClient();
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["ReqData"] = json });
        return client.PostAsync(server.Url + page, form).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Returns the account's GetRating reply followed directly by its GetScore reply, e.g.
    /// {"AccountID":"player1","Rating":1007}{"AccountID":"player1","Score":10}. Tests can match
    /// either part or the whole string.
    /// </summary>
    internal static string Points(GameServerProcess server, string account)
    {
        return Post(server, "GetRating.aspx", "{\"AccountID\":\"" + account + "\"}") + Post(server, "GetScore.aspx", "{\"AccountID\":\"" + account + "\"}");
    }

    /// <summary>
    /// Runs the host until Game.UserGamePlayer exists and is no longer disabled, and fails the test
    /// if RunUntil gives up. The property is read on every check because it starts out null.
    /// </summary>
    static GamePlayer ReadyUser(GameHost host)
    {
        Assert.True(TestSupport.RunUntil(host, () => Game.UserGamePlayer != null && !Game.UserGamePlayer.IsPlayerDisable));
        return Game.UserGamePlayer;
    }

    [Fact]
    public void SignInThenMatchWithNobodyElseStartsTheMatchAgainstTheBot()
    {
        using var server = new GameServerProcess();
        // Both are process-wide environment variables. PLAYER_ID is set back to null at the end,
        // while PLAY_GAMES_PORT keeps this free port until another test sets its own.
        Environment.SetEnvironmentVariable("PLAYER_ID", "signin");
        Environment.SetEnvironmentVariable("PLAY_GAMES_PORT", TestSupport.FreePort().ToString());
        GameHost host = TestSupport.SignedInMenu(server.Url, out StringWriter log);
        Assert.Contains("TextPleaseClick: Please click", host.Show());
        Assert.Contains("\"Score\":0", Points(server, "signin"));

        host.Click("ButtonMatch");
        // The text changes as soon as Match is clicked. The room is then given the longer limit of
        // 30 to show ImageGameReady.
        Assert.Contains("Text: Connecting...", host.Show());
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("ImageGameReady"), 30));
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("TextVS: VS")));
        string show = host.Show();
        Assert.Contains("buttons: ButtonJump, ButtonTurn, ButtonAction", show);
        // One name line is the user's fixed "Player" and another must be one of StringTable.Names.
        // Both sides start with exactly three lives, and the ranking shows 0.
        Assert.Contains("TextName: Player", show);
        Assert.Contains(StringTable.Names, n => show.Contains("TextName: " + n));
        Assert.Equal(2, show.Split('\n').Count(l => l.Contains("lives 3")));
        Assert.Contains("TextRanking: 0", show);
        Environment.SetEnvironmentVariable("PLAYER_ID", null);
        host.Stop();
    }

    [Fact]
    public void ControlsJumpTurnActAndReplayAPressRefusedWhileBusy()
    {
        GameHost host = TestSupport.BotMatch(out StringWriter log);
        GamePlayer user = ReadyUser(host);
        // The start block is kept so the jump counts as done only on a different block with the
        // transform no longer changing.
        block.Block start = user.CurrentBlock;
        host.Click("ButtonJump");
        // The shown position must then be that new block's X and Y.
        Assert.True(TestSupport.RunUntil(host, () => user.CurrentBlock != null && user.CurrentBlock != start && !user.IsTransformChanging));
        Assert.Contains("you: Champion at (" + user.CurrentBlock.X + "," + user.CurrentBlock.Y + ")", host.Show());

        EOrientation before = user.EOrientation;
        host.Click("ButtonTurn");
        Assert.True(TestSupport.RunUntil(host, () => user.EOrientation != before && !user.IsTransformChanging));

        // A second press just before the first jump ends is kept and replayed.
        user.IsDead = true;
        // Marking the user dead and respawning at Blocks[3, 3] facing North gives the repeated
        // jumps a known start after the earlier jump and turn.
        user.Respawn(Game.Map.Blocks[3, 3], EOrientation.North);
        Assert.True(TestSupport.RunUntil(host, () => !user.IsPlayerDisable));
        var visited = new List<block.Block> { user.CurrentBlock };
        host.Click("ButtonJump");
        // This runs to 0.1 before the whole first jump (pre-wait, jump and post-wait) ends, so the
        // second press comes while that jump is still busy.
        host.Run(user.JumpPreWaitTime + user.JumpingTime + user.JumpPostWaitTime - 0.1f);
        host.Click("ButtonJump");
        // visited gains a block only when CurrentBlock differs from the last one recorded. A count
        // of 3 means the start plus two landings, so the press made while busy was carried out
        // after the first jump.
        for (int frame = 0; frame < 60; frame++)
        {
            host.Frame();
            if (user.CurrentBlock != null && user.CurrentBlock != visited.Last()) visited.Add(user.CurrentBlock);
        }
        Assert.Equal(3, visited.Count);

        // Action pressed in the same frame as a jump throws in its handler: logged, and play goes on.
        Assert.True(TestSupport.RunUntil(host, () => !user.IsPlayerDisable && !user.IsTransformChanging));
        start = user.CurrentBlock;
        host.Click("ButtonJump");
        host.Click("ButtonAction");
        // The logged NullReferenceException comes from the Action press. The jump landing and the
        // turn checked after it show that play goes on.
        Assert.Contains("Exception: System.NullReferenceException", log.ToString());
        Assert.True(TestSupport.RunUntil(host, () => user.CurrentBlock != null && user.CurrentBlock != start && !user.IsTransformChanging));
        before = user.EOrientation;
        host.Click("ButtonTurn");
        Assert.True(TestSupport.RunUntil(host, () => user.EOrientation != before && !user.IsTransformChanging));

        // Action with an energy pack on an empty block installs a bomb.
        user.GainItem(Game.DicItem.Values.First(i => !i.IsConsumed));
        // The item is the first in Game.DicItem that is not IsConsumed. One Action press must
        // empty the gained list and leave a Bomb whose Installer is the user.
        host.Click("ButtonAction");
        Assert.Empty(user.LinkedListGainedEItemType);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<installation.Bomb>(), b => b.Installer == user);
        host.Stop();
    }

    [Fact]
    public void MatchEndsAfterThreeLivesWithResultAdRatePromptAndReplay()
    {
        // This server is given adProb "1", and the test later waits for the log to report that an
        // advertisement ran.
        using var server = new GameServerProcess(adProb: "1");
        GameHost host = TestSupport.BotMatch(out StringWriter log, server.Url);
        // AskRateComplete "false" and AskRateCount 4 make the rate prompt appear when this match
        // ends. Answering Not Yet is then expected to leave the count at 6.
        PlayerPrefs.SetString("AskRateComplete", "false");
        PlayerPrefs.SetInt("AskRateCount", 4);
        // Each pass kills the ready user on its own block, and the life count at its
        // GooglePlayerIndex drops by one per death: 3 to 2, 2 to 1, 1 to 0. Half a second runs
        // between deaths but not after the last.
        for (int life = 3; life > 0; life--)
        {
            GamePlayer user = ReadyUser(host);
            Assert.Equal(life, Game.ChampionPlayerLifeCouts[user.GooglePlayerIndex]);
            user.Die(user.CurrentBlock);
            Assert.Equal(life - 1, Game.ChampionPlayerLifeCouts[user.GooglePlayerIndex]);
            if (life > 1) host.Run(0.5f);
        }
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("TextResult: Player " + StringTable.Lost)));
        // Pausing and resuming after the result is shown must not stop the loss being recorded:
        // the server must still reach Score 3 and Rating 977 for player1.
        host.Execute("pause");
        host.Execute("resume");
        Assert.True(TestSupport.RunUntil(host, () => Points(server, "player1").Contains("\"Score\":3")));
        Assert.Contains("\"Rating\":977", Points(server, "player1"));

        // The ad is awaited in the log first, and the rate prompt's Not Yet button is then on
        // screen. ButtonReplay with a TextTip is awaited only after the prompt is answered.
        Assert.True(TestSupport.RunUntil(host, () => log.ToString().Contains("Ad: an advertisement ran")));
        Assert.Contains("Button_NotYet", host.Show());
        host.Click("Button_NotYet");
        Assert.Equal(6, PlayerPrefs.GetInt("AskRateCount"));
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("ButtonReplay")));
        Assert.Contains("TextTip: ", host.Show());

        // Replay returns to the menu with no match running. The ranking screen then shows the 3
        // points from the lost match, and Match starts a new game within a limit of 60.
        host.Click("ButtonReplay");
        Assert.True(TestSupport.RunUntil(host, () => !GameManager.Instance.IsGameOn && host.Show().Contains("TextPleaseClick")));
        host.Click("ButtonRank");
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("Label_Dynamic_Score: 3")));
        host.Click("Button_Back");
        host.Click("ButtonMatch");
        Assert.True(TestSupport.RunUntil(host, () => GameManager.Instance.IsGameOn, 60));
        host.Stop();
    }

    [Fact]
    public void EloAndScoreUpdateForAWinAndALoss()
    {
        using var server = new GameServerProcess();
        GameHost host = TestSupport.BotMatch(out StringWriter log, server.Url);
        // InitializeSingle(true) reports a win and (false) a loss, compared as exact strings.
        // Score is 10 after the win and 13 after the loss, so a loss adds 3, as the lost match
        // above leaves Score 3. Rating goes to 1007, then to 983.
        UpdateResult.Instance.InitializeSingle(true);
        Assert.True(TestSupport.RunUntil(host, () => Points(server, "player1") == "{\"AccountID\":\"player1\",\"Rating\":1007}{\"AccountID\":\"player1\",\"Score\":10}"));
        UpdateResult.Instance.InitializeSingle(false);
        Assert.True(TestSupport.RunUntil(host, () => Points(server, "player1") == "{\"AccountID\":\"player1\",\"Rating\":983}{\"AccountID\":\"player1\",\"Score\":13}"));
        host.Stop();
    }

    [Fact]
    public void RatePromptComesEveryFifthPlayAndTakesItsThreeAnswers()
    {
        GameHost host = TestSupport.BotMatch(out StringWriter log);
        // The prompt counts as shown while a GameObject named Panel_AskRate exists.
        Func<bool> asked = () => GameObject.Find("Panel_AskRate") != null;
        // Loop counters number the plays as the prompt counts them: no check before the fifth
        // shows it, and the fifth does.
        for (int play = 1; play <= 5; play++)
        {
            Assert.False(asked());
            AskRate.Instance.CheckAskRate();
        }
        Assert.True(asked());
        host.Click("Button_NotYet");
        Assert.False(asked());
        // The numbering skips 6, matching the AskRateCount of 6 the match test expects after Not
        // Yet. Four more checks, 7 to 10, bring the prompt back.
        for (int play = 7; play <= 10; play++) AskRate.Instance.CheckAskRate();
        Assert.True(asked());
        host.Click("Button_Yes");
        // Yes is logged as an OpenURL, after which checks 11 to 15 show no prompt.
        Assert.Contains("OpenURL: market://", log.ToString());
        for (int play = 11; play <= 15; play++) AskRate.Instance.CheckAskRate();
        Assert.False(asked());

        // Resetting AskRateComplete to "false" re-arms the prompt for checks 16 to 20. After No,
        // checks 21 to 25 show nothing.
        PlayerPrefs.SetString("AskRateComplete", "false");
        for (int play = 16; play <= 20; play++) AskRate.Instance.CheckAskRate();
        host.Click("Button_No");
        for (int play = 21; play <= 25; play++) AskRate.Instance.CheckAskRate();
        Assert.False(asked());
        host.Stop();
    }

    [Fact]
    public void JumpIsRefusedOnARotatingOrUnjumpableBlock()
    {
        GameHost host = TestSupport.BotMatch(out StringWriter log);
        GamePlayer user = ReadyUser(host);
        block.Block pivot = user.CurrentBlock;
        float wait = 0;
        // Each refusal is tried on the user's current block, and the block is put back after each
        // one. The last call therefore proves the same block allows a jump once it is neither
        // rotating nor Disable.
        pivot.IsRotating = true;
        Assert.False(UIManager.Instance.UserPlayerJump(ref wait));
        pivot.IsRotating = false;
        EJumpability jumpability = pivot.EJumpability;
        pivot.EJumpability = EJumpability.Disable;
        Assert.False(UIManager.Instance.UserPlayerJump(ref wait));
        pivot.EJumpability = jumpability;
        Assert.True(UIManager.Instance.UserPlayerJump(ref wait));
        host.Stop();
    }

    [Fact]
    public void AnOrderCutShortByDeathWithNoBlockFreesTheFlowersBlock()
    {
        GameHost host = TestSupport.BotMatch(out StringWriter log);
        TestSupport.OrderCutShortByDeathWithNoBlock(host);
        host.Stop();
    }

    [Fact]
    public void PauseInAMatchEndsItAndResumeReloadsTheMenuWhilePauseInTheMenuDoesNothing()
    {
        GameHost host = TestSupport.BotMatch(out StringWriter log);
        ReadyUser(host);
        // Pause during a match ends it at once, leaving no user GamePlayer and no "side 0" line.
        // Resume then brings back the menu.
        host.Execute("pause");
        Assert.Null(Game.UserGamePlayer);
        Assert.DoesNotContain("side 0", host.Show());
        host.Execute("resume");
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("TextPleaseClick")));

        // The menu's UIManager is kept so that a pause and resume in the menu, then Run(2), can be
        // shown to leave the same instance rather than a reloaded one.
        UIManager menu = UIManager.Instance;
        host.Execute("pause");
        host.Execute("resume");
        host.Run(2);
        Assert.Same(menu, UIManager.Instance);
        host.Stop();
    }

    [Fact]
    public void TheMatchTimersCountFromZeroAfterAStopAndAReset()
    {
        // Starts against a closed port and waits only for level 1, then uses GameManager's two
        // timers with no match running.
        GameHost host = TestSupport.Start(TestSupport.ClosedPort(), out StringWriter log);
        Assert.True(TestSupport.RunUntil(host, () => Application.loadedLevel == 1));
        // Each timer runs one second while started, is stopped and restarted, then runs half a
        // second. An elapsed time of 0.4 to 0.6 shows the restart counts from zero; counting on
        // from the first second would read about 1.5.
        foreach (ITimer timer in new[] { GameManager.Instance.UnscaledTimer, GameManager.Instance.ScaledTimer })
        {
            timer.StartTimer();
            host.Run(1);
            timer.StopTimer();
            timer.RestartTimer();
            host.Run(0.5f);
            Assert.InRange(timer.ElapsedTime(), 0.4f, 0.6f);
        }
        host.Stop();
    }

    [Fact]
    public void AFailedRoomLetsMatchBeClickedAgain()
    {
        // Something else holds the relay's port and closes every connection.
        int port = TestSupport.FreePort();
        var relay = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
        relay.Start();
        // The accept loop closes each connection at once. It ends when relay.Stop makes
        // AcceptTcpClient throw, and as a background thread it cannot keep the test process alive.
        new System.Threading.Thread(() => { try { while (true) relay.AcceptTcpClient().Close(); } catch (Exception) { } }) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("PLAY_GAMES_PORT", port.ToString());
        GameHost host = TestSupport.SignedInMenu(TestSupport.ClosedPort(), out StringWriter log);
        host.Click("ButtonMatch");
        // Requiring "\n  buttons:" right after the text pins the text line to exactly
        // StringTable.Connect again. No ImageDot remains, and a second click starts connecting
        // anew.
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("Text: " + StringTable.Connect + "\n  buttons:")));
        Assert.DoesNotContain("ImageDot", host.Show());
        host.Click("ButtonMatch");
        Assert.Contains("Text: Connecting...", host.Show());
        relay.Stop();
        host.Stop();
    }

    [Fact]
    public void BackKeyWhileConnectingReloadsTheMenu()
    {
        GameHost host = TestSupport.SignedInMenu(TestSupport.ClosedPort(), out StringWriter log);
        host.Click("ButtonMatch");
        UIManager menu = UIManager.Instance;
        // Escape is sent while the room is still connecting to the closed port.
        host.Execute("key Escape");
        // menu is a local reference, so it can only compare equal to null through Object's own
        // equality, once that UIManager is gone with the reloaded menu.
        Assert.True(TestSupport.RunUntil(host, () => menu == null));
        // Run(12) then confirms that no match starts late and no TextQuestion appears.
        host.Run(12);
        Assert.False(GameManager.Instance.IsGameOn);
        Assert.DoesNotContain("TextQuestion", host.Show());
        host.Stop();
    }
}

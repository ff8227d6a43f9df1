// What the tests share: one test at a time (the engine and the game keep static state), a fresh
// engine and prefs file per test, and the game server stand-in on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSupport
{
    // A host with its own empty prefs file, scene 0 not yet loaded.
    public static GameHost NewHost(out StringWriter output)
    {
        output = new StringWriter();
        Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));
        return new GameHost(output);
    }

    // A loopback URL where nothing listens: the game's server requests fail at once.
    public static string ClosedPort() { return "http://127.0.0.1:" + FreePort() + "/"; }

    public static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // The program started against the game server at url, by default with the tutorial skipped.
    public static GameHost Start(string url, out StringWriter log, bool tutorialSkipped = true)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        GameHost host = NewHost(out log);
        if (tutorialSkipped) UnityEngine.PlayerPrefs.SetString("IsTutorialSkip", "True");
        host.Start();
        return host;
    }

    // The menu after the tutorial was skipped, signed in, with Match inviting a click.
    public static GameHost SignedInMenu(string url, out StringWriter log)
    {
        GameHost host = Start(url, out log);
        Assert.True(RunUntil(host, () => host.Show().Contains("TextPleaseClick")));
        return host;
    }

    // Match clicked in that menu, and nobody else there: the match against the bot, started as
    // the program starts it.
    public static GameHost BotMatch(out StringWriter output, string serverUrl = null)
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_PORT", FreePort().ToString());
        GameHost host = SignedInMenu(serverUrl ?? ClosedPort(), out output);
        host.Click("ButtonMatch");
        Assert.True(RunUntil(host, () => manager.GameManager.Instance.IsGameOn, 60));
        return host;
    }

    // In a match, the user's champion gives an order from its full flower (Action) and dies with
    // no block before the order is given: the flower's block is free again.
    public static void OrderCutShortByDeathWithNoBlock(GameHost host)
    {
        Assert.True(RunUntil(host, () => Game.UserGamePlayer != null && !Game.UserGamePlayer.IsPlayerDisable && host.Show().Contains("ButtonAction, ")));
        game_player.GamePlayer user = Game.UserGamePlayer;
        block.Block home = user.CurrentBlock;
        foreach (upgrowth.Flower f in user.SharedHashSetFlower) f.CurrentGrowthAmount = 100f;
        host.Click("ButtonAction");
        Assert.True(user.IsGivingOrder);
        user.Die(null);
        Assert.Empty(home.HashSetOccupantWithAction);
    }

    // Runs frames until the condition holds or the real-time limit passes.
    public static bool RunUntil(GameHost host, Func<bool> condition, double seconds = 20)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            host.Frame();
            if (host.GameTime % 1 < GameHost.FrameTime) System.Threading.Thread.Sleep(1);
        }
        return true;
    }
}

// The game server stand-in, started on a free loopback port for a test class.
public sealed class GameServerProcess : IDisposable
{
    readonly Process process;
    public string Url { get; }

    public GameServerProcess(string version = null, string adProb = null)
    {
        string dir = Path.GetDirectoryName(typeof(GameServerProcess).Assembly.Location);
        string config = dir.Contains("Release") ? "Release" : "Debug";
        string root = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", "..", ".."));
        var start = new ProcessStartInfo("dotnet", Path.Combine(root, "stubs", "GameServer", "bin", config, "net10.0", "GameServer.dll") + " --port 0")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        if (version != null) start.Environment["GAME_SERVER_VERSION"] = version;
        if (adProb != null) start.Environment["GAME_SERVER_AD_PROB"] = adProb;
        process = Process.Start(start);
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("http://")) { }
        Url = line.Substring(line.IndexOf("http://")).Trim();
        if (!Url.EndsWith("/")) Url += "/";
    }

    public void Dispose()
    {
        try { process.Kill(); } catch (InvalidOperationException) { }
        process.Dispose();
    }
}

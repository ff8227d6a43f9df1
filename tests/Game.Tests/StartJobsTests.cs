// The start-up jobs run as a user would through Host: splash, first run to the tutorial, the
// menu's sound, back key, exit dialog and tutorial button, the ranking panel, and the strings.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a GameHost, or a Host process, with its own server or a closed port and checks
/// scene numbers, the screen text and the log.
/// </summary>
public class StartJobsTests
{
    /// <summary>
    /// Waits until Application.loadedLevel reaches the given level.
    /// </summary>
    static bool InScene(GameHost host, int level) { return TestSupport.RunUntil(host, () => Application.loadedLevel == level); }

    [Fact]
    public void SplashThenFirstRunGoesToTutorialAndALaterRunStaysInMenu()
    {
        // The server is started with an ad probability of "0.25", which must come back as 0.25f.
        using var server = new GameServerProcess(adProb: "0.25");
        // A device whose locale writes decimals with a comma.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The German culture stays in force through start-up, so reading "0.25" must not depend on
        // the current culture; it is restored once the host reaches level 1.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        GameHost host = TestSupport.Start(server.Url, out StringWriter log, tutorialSkipped: false);
        Assert.True(InScene(host, 1));
        System.Globalization.CultureInfo.CurrentCulture = culture;
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("AdProb"));
        double menuAt = host.GameTime;
        Assert.True(InScene(host, 2));
        // On a first run the move from level 1 to level 2 must come 1 to 1.2 game seconds later.
        Assert.InRange(host.GameTime - menuAt, 1, 1.2);
        host.Run(1);
        Assert.Contains("Label_LargeAnimation: Jump!", host.Show());
        host.Click("ButtonSkip");
        Assert.True(InScene(host, 1));
        host.Stop();
        // The prefs path of the first run is read back and set again after NewHost and before
        // Start, so the second run starts from the saved state.
        string prefs = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE");
        Assert.DoesNotContain("Exception", log.ToString());

        host = TestSupport.NewHost(out log);
        Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", prefs);
        host.Start();
        Assert.True(InScene(host, 1));
        // Two seconds later the second run must still be at level 1.
        host.Run(2);
        Assert.Equal(1, Application.loadedLevel);
        host.Stop();
    }

    [Fact]
    public void SplashBranches_VersionMismatchStaysWithStoreUrl_FailedRequestGoesOnToMenu()
    {
        using (var server = new GameServerProcess(version: "9.9"))
        {
            GameHost host = TestSupport.Start(server.Url, out StringWriter log);
            Assert.True(TestSupport.RunUntil(host, () => log.ToString().Contains("OpenURL: market://")));
            host.Run(1);
            Assert.Equal(0, Application.loadedLevel);
            host.Stop();
        }
        // With every request failing, the game must still reach level 1 and log a "5 Error URL"
        // line for GetGameVersion or GetAdProb.
        GameHost failing = TestSupport.Start(TestSupport.ClosedPort(), out StringWriter failLog);
        Assert.True(InScene(failing, 1));
        Assert.Matches("5 Error URL : Get(GameVersion|AdProb)", failLog.ToString());
        failing.Stop();
    }

    [Fact]
    public void MenuSoundIsKeptTutorialButtonLoadsTutorialBackKeyOpensExitDialog()
    {
        GameHost host = TestSupport.Start(TestSupport.ClosedPort(), out StringWriter log);
        Assert.True(InScene(host, 1));
        host.Run(0.5f);
        // The sound choice and the tutorial visit go into the prefs file that the second run
        // reuses, which must then offer ButtonSoundOff only.
        host.Click("ButtonSoundOn");
        host.Click("ButtonTutorial");
        Assert.True(InScene(host, 2));
        host.Stop();
        string prefs = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE");

        host = TestSupport.NewHost(out log);
        Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", prefs);
        host.Start();
        Assert.True(InScene(host, 1));
        host.Run(0.5f);
        Assert.Contains("ButtonSoundOff", host.Show());
        Assert.DoesNotContain("ButtonSoundOn", host.Show());
        // Escape opens the exit question, ButtonNo closes it, and a second Escape followed by
        // ButtonYes must set host.Quit.
        host.Execute("key Escape");
        host.Run(0.1f);
        Assert.Contains("TextQuestion: " + StringTable.ExitQuestion, host.Show());
        host.Click("ButtonNo");
        Assert.DoesNotContain("TextQuestion", host.Show());
        host.Execute("key Escape");
        host.Run(0.1f);
        host.Click("ButtonYes");
        Assert.True(host.Quit);
        host.Stop();
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public async System.Threading.Tasks.Task RankingShowsCountdownAndRowsWithOwnRowCentredOrWithoutIt()
    {
        using var server = new GameServerProcess();
        // Seeds eight players, other0 to other7, with scores from 100 down to 93, so Other7 has
        // the lowest score.
        using (var http = new HttpClient())
            for (int i = 0; i < 8; i++)
            {
                string id = "{\"AccountID\":\"other" + i + "\"";
                foreach (var (page, data) in new[] { ("Login", id + ",\"DisplayName\":\"Other" + i + "\"}"), ("SetResult", id + ",\"Rating\":1000,\"Score\":" + (100 - i) + "}") })
                    (await http.PostAsync(server.Url + page + ".aspx", new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("ReqData", data) }))).EnsureSuccessStatusCode();
            }
        GameHost host = TestSupport.Start(server.Url, out StringWriter log);
        Assert.True(InScene(host, 1));
        host.Run(1);

        host.Click("ButtonRank");
        Transform grid = GameObject.Find("UI Root").transform.Find("Panel_Ranker/ScrollView_Ranker/Grid");
        // Nine rows are the eight seeded players plus this player's own row.
        Assert.True(TestSupport.RunUntil(host, () => grid.childCount == 9));
        host.Run(1.2f);
        string shown = host.Show();
        Assert.Matches(@"Label_Dynamic_Day: \dD\s+Label_Dynamic_Time: \d+:\d+:\d+", shown);
        Assert.Contains("Label_Dynamic_Name: Other7", shown);
        Transform mine = grid.Find("Item_MyRank(Clone)");
        Assert.Equal("9", mine.Find("Label_Dynamic_Rank").GetComponent<UILabel>().text);
        // The scroll view's, grid's and row's y positions summing to zero within three decimals
        // means the own row, ranked 9, sits centred.
        Assert.Equal(0f, grid.parent.localPosition.y + grid.localPosition.y + mine.localPosition.y, 3);
        host.Click("Button_Back");
        Assert.DoesNotContain("Label_Dynamic_Day", host.Show());

        // An unregistered ID must still give nine rows but no own row, including a row named
        // "Player"; the finally block clears the ID again even if a check fails.
        Environment.SetEnvironmentVariable("PLAYER_ID", "unregistered");
        try
        {
            host.Click("ButtonRank");
            Assert.True(TestSupport.RunUntil(host, () => grid.childCount == 9 && grid.Find("Item_MyRank(Clone)") == null));
            host.Run(1.2f);
            Assert.Contains("Label_Dynamic_Name: Player", host.Show());
            host.Execute("key Escape");
            host.Run(0.1f);
            Assert.DoesNotContain("Label_Dynamic_Day", host.Show());
        }
        finally { Environment.SetEnvironmentVariable("PLAYER_ID", null); }
        // The whole log is the failure message, so an exception's text shows up in the test
        // output.
        Assert.True(!log.ToString().Contains("Exception"), log.ToString());
        host.Stop();
    }

    [Fact]
    public void MenuStringsAreKoreanWithAKoreanSystemLanguage()
    {
        string dir = Path.GetDirectoryName(typeof(GameHost).Assembly.Location);
        var start = new ProcessStartInfo("dotnet", Path.Combine(dir, "Host.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        // LANG sets the system language for the separate Host process.
        start.Environment["LANG"] = "ko_KR.UTF-8";
        start.Environment["GAME_SERVER_URL"] = TestSupport.ClosedPort();
        start.Environment["PLAYER_PREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        File.WriteAllText(start.Environment["PLAYER_PREFS_FILE"], "{\"IsTutorialSkip\":\"True\"}");
        using Process host = Process.Start(start);
        // The whole script goes in at once and input is closed; reading all output before
        // WaitForExit keeps a full output pipe from blocking the process.
        host.StandardInput.Write("wait 2\nkey Escape\nwait 0.2\nshow\nquit\n");
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        // The exit question and a button label must appear in Korean.
        Assert.Contains("TextQuestion: 게임을 종료하시겠습니까?", output);
        Assert.Contains(": 예", output);
    }
}

// The tutorial (scene 2) as a user runs it through Host: the seven steps walked with the J/T/A
// buttons, Skip with the back key and sound, resuming at the saved step, and the rules the steps
// rest on (a failed bomb step starts over, the order step needs all three objectives).
using System;
using manager;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static GameHost Start(int savedStep = 0)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", TestSupport.ClosedPort());
        GameHost host = TestSupport.NewHost(out _);
        if (savedStep > 0) PlayerPrefs.SetInt("TutorialIndex", savedStep);
        host.Start();
        Assert.True(TestSupport.RunUntil(host, () => Application.loadedLevel == 2));
        return host;
    }

    // Waits for the step's briefing, presses Next and waits for the user's champion on the map.
    static void Brief(GameHost host, string description)
    {
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("TextBriefingDescription: " + description.Replace("\n", " / "))));
        host.Click("ButtonNext");
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("you: Champion at (")));
    }

    // A press a letter, each let finish: J jump, T turn, A action; a: action, then on at once.
    static void Press(GameHost host, string keys)
    {
        foreach (char k in keys)
        {
            host.Click(k == 'J' ? "ButtonJump" : k == 'T' ? "ButtonTurn" : "ButtonAction");
            host.Run(k == 'a' ? 0.5f : k == 'A' ? 1f : 1.5f);
        }
    }

    static bool Shows(GameHost host, string text, double seconds = 20) { return TestSupport.RunUntil(host, () => host.Show().Contains(text), seconds); }

    // The blinking highlight on A that asks for the next order.
    static bool NextOrderAsked(GameHost host) { return TestSupport.RunUntil(host, () => GameObject.Find("CanvasTutorial").transform.Find("ButtonAction/Image").gameObject.activeSelf, 60); }

    [Fact]
    public void FirstRunWalksTheSevenStepsWithTheButtonsAndReturnsToTheMenu()
    {
        GameHost host = Start();
        var steps = new[]
        {
            (StringTable.JumpingDescription, "J"),                 // onto block [1,0]
            (StringTable.TurningDescription, "T"),                 // to face east
            (StringTable.EatingDescription, "J"),                  // onto the pack's face
            (StringTable.BombingDescription, "JaT"),               // take a pack, bomb B's edge, turn off it
            (StringTable.FeedingFlowerDescription, "JJTTJJAAA"),   // three packs into the start flower
        };
        for (int i = 0; i < steps.Length; i++)
        {
            Brief(host, steps[i].Item1);
            Press(host, steps[i].Item2);
            Assert.True(Shows(host, "Label_LargeAnimation: GOOD!"));
            Assert.Equal(i + 1, UserDataManager.Instance.TutorialIndex);
        }

        // Orders: five packs grow the start flower to full, two presses on it order Take over, and
        // the user turns west, off the edges the minions blow up. The minions take B's start block
        // over, A orders Expand; they grow a flower on the bare block, A orders Attack.
        Brief(host, StringTable.CommandingDescription);
        Press(host, "JTTJAAATTJTTJAAAAT");
        for (int order = 0; order < 2; order++)
        {
            Assert.True(NextOrderAsked(host));
            Press(host, "A");
        }
        Assert.True(Shows(host, "Label_LargeAnimation: GOOD!", 60));
        Assert.Equal(6, UserDataManager.Instance.TutorialIndex);

        // The final test: bomb B's champion from [1,0], take three packs on the way to [0,1] and grow
        // that flower to full; the minions then take B's start block over.
        Brief(host, StringTable.TestingDescription);
        Press(host, "JaTTTJTTTJAA");
        Assert.True(Shows(host, "Label_LargeAnimation: GOOD!", 60));
        Assert.True(TestSupport.RunUntil(host, () => Application.loadedLevel == 1));
        Assert.Equal("True", PlayerPrefs.GetString("IsTutorialCompleted"));
        host.Stop();
    }

    [Fact]
    public void BackKeyAsksToQuitSoundGoesOffAndSkipReturnsToTheMenuForGood()
    {
        GameHost host = Start();
        host.Execute("key Escape");
        host.Run(0.1f);
        Assert.Contains("TextQuestion: " + StringTable.ExitQuestion, host.Show());
        host.Click("ButtonNo");
        Assert.DoesNotContain("TextQuestion", host.Show());
        host.Click("ButtonSoundOn");
        Assert.Contains("ButtonSoundOff", host.Show());

        host.Click("ButtonSkip");
        Assert.True(TestSupport.RunUntil(host, () => Application.loadedLevel == 1));
        Assert.Equal("True", PlayerPrefs.GetString("IsTutorialSkip"));
        Assert.Equal("False", PlayerPrefs.GetString("IsBGM_On"));
        host.Run(2);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Contains("ButtonSoundOff", host.Show());
        host.Stop();
    }

    [Fact]
    public void ARestartResumesAtTheSavedStepAndAFailedBombStartsItOver()
    {
        GameHost host = Start(savedStep: 3);
        Brief(host, StringTable.BombingDescription);
        Press(host, "JA");                                    // the user stays on the edge it bombs
        Assert.True(Shows(host, "side 0 A: lives 0"));
        Brief(host, StringTable.BombingDescription);
        Assert.Equal(3, UserDataManager.Instance.TutorialIndex);
        host.Stop();
    }

    [Fact]
    public void TheOrderStepWaitsForAllThreeObjectives()
    {
        GameHost host = Start(savedStep: 5);
        Brief(host, StringTable.CommandingDescription);
        Press(host, "JTTJTJAA");                              // three packs; [0,1]'s flower to full: expanded
        Assert.True(NextOrderAsked(host));
        Press(host, "TJaT");                                  // B's champion bombed from [1,1]: attacked
        Assert.True(Shows(host, "side 1 B: lives 0"));
        for (float t = 0; t < 30; t += 1)                     // B's start block is still B's
        {
            host.Run(1);
            Assert.DoesNotContain("GOOD!", host.Show());
        }
        Assert.Contains("side 0 A: lives 1", host.Show());
        Assert.Equal(5, UserDataManager.Instance.TutorialIndex);
        host.Stop();
    }
}

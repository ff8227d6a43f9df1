// The engine's part of the program: builds the scenes the game asks for, runs its frames and
// turns typed commands into taps. Nothing here is game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    public const float FrameTime = 1f / 30f;
    readonly TextWriter output;
    public bool Quit { get { return Engine.QuitRequested; } }
    public double GameTime { get; private set; }

    public GameHost(TextWriter output) { this.output = output; }

    // A fresh engine with scene 0 loaded, as at the program's start.
    public void Start()
    {
        Engine.Reset();
        Engine.Logged += m => output.WriteLine(m);
        Engine.SceneBuilder = Scenes.Build;
        Engine.LoadScene(0);
    }

    public void Frame()
    {
        Engine.Step(FrameTime);
        GameTime += FrameTime;
    }

    // Runs frames for that many seconds of game time, unpaced.
    public void Run(float seconds)
    {
        for (float t = 0; t < seconds && !Quit; t += FrameTime) Frame();
    }

    // Ends as the engine does at quitting: every object is destroyed, and so told.
    public void Stop() { Engine.Shutdown(); }

    // One command; answers how many seconds to run frames before the next one ("wait").
    public float Execute(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return 0;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click": Click(arg); return 0;
            case "key":
                if (Enum.TryParse(arg, out KeyCode key)) Input.Press(key); else output.WriteLine("unknown key " + arg);
                return 0;
            case "pause": Engine.Pause(true); return 0;
            case "resume": Engine.Pause(false); return 0;
            case "wait":
                return float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 0;
            case "show": output.Write(Show()); return 0;
            case "quit": Application.Quit(); return 0;
            default: output.WriteLine("commands: click NAME, key Escape, pause, resume, wait SECONDS, show, quit"); return 0;
        }
    }

    // Presses the active button of that name, UGUI or NGUI.
    public void Click(string name)
    {
        var buttons = Resources.FindObjectsOfTypeAll<Button>().Where(b => b.name == name).ToList();
        var nguiButtons = Resources.FindObjectsOfTypeAll<UIButton>().Where(b => b.name == name).ToList();
        Button button = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy);
        UIButton ngui = nguiButtons.FirstOrDefault(b => b.gameObject.activeInHierarchy);
        // As in the engine's frame, a handler's exception is logged and play goes on.
        try
        {
            if (button != null && !button.interactable) output.WriteLine(name + " is not interactable");
            else if (button != null) button.onClick.Invoke();
            else if (ngui != null) ngui.onClick?.Invoke();
            else output.WriteLine(buttons.Count + nguiButtons.Count > 0 ? name + " is not active" : "no button " + name);
        }
        catch (Exception ex) { Debug.LogException(ex); }
    }

    // The scene index, the active texts and labels, the buttons that can be pressed, and in a
    // match each side and the controlled unit.
    public string Show()
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("scene " + Application.loadedLevel);
        foreach (Text t in Resources.FindObjectsOfTypeAll<Text>().Where(t => t.gameObject.activeInHierarchy && t.enabled && t.text != ""))
            sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
        foreach (UILabel l in Resources.FindObjectsOfTypeAll<UILabel>().Where(l => l.gameObject.activeInHierarchy && l.text != ""))
            sb.AppendLine("  " + l.name + ": " + l.text.Replace("\n", " / "));
        var buttons = Resources.FindObjectsOfTypeAll<Button>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.interactable ? b.name : b.name + "(off)")
            .Concat(Resources.FindObjectsOfTypeAll<UIButton>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.name));
        sb.AppendLine("  buttons: " + string.Join(", ", buttons));
        sb.AppendLine("  images: " + string.Join(", ", Resources.FindObjectsOfTypeAll<Image>().Where(i => i.gameObject.activeInHierarchy && i.name.StartsWith("Image")).Select(i => i.name)));
        Scenes.ShowMatch(sb);
        return sb.ToString();
    }
}

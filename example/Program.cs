// The host's part: builds the scenes the game loads, feeds an input script and runs frames.
// Usage: dotnet run --project example -- [Scene] ["input script"] [--frames N] [--mode Horde] [--mixer]
// Input script: space-separated steps; "F:Name" taps Name at frame F (held three frames), "F-G:Name"
// holds it from frame F to G. Name is an InControl Key (Space, DownArrow, Z...), a device control
// (Action1, DPadDown, Start...) or a host command (detach, attach, or a surge command:
// mixer:Call:viewer, waveclear, alienoidsurge; see Scenes.SurgeCommand).
using System;
using System.Collections.Generic;
using System.Linq;
using HSGlobals;
using InControl;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "Leaderboard") return LeaderboardRun.Run(args.Skip(1));
        var positional = args.Where((a, i) => !a.StartsWith("--") && (i == 0 || args[i - 1] != "--frames" && args[i - 1] != "--mode")).ToList();
        int frameLimit = args.Contains("--frames") ? int.Parse(args[Array.IndexOf(args, "--frames") + 1]) : 600;
        string scene = positional.Count > 0 ? positional[0] : "Title";
        // The mode as the mission menu sets it, or a mixer game as the mixer menu starts it.
        PlayerSettings player = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        if (args.Contains("--mode")) player.SetGameMode(Enum.Parse<GameGlobals.GameMode>(args[Array.IndexOf(args, "--mode") + 1]));
        if (args.Contains("--mixer")) player.StartNewMixerGame(int.TryParse(scene.Replace("Level", ""), out int level) ? level : player.CurrentLevel);
        var host = new Host(positional.Count > 1 ? positional[1] : "");
        int frames = host.Run(scene, frameLimit);
        Console.WriteLine($"Stopped after {frames} frames{(EngineHost.QuitRequested ? " (quit)" : "")}. Active objects:");
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
        {
            Console.WriteLine("  " + root.name + (root.transform.childCount > 0 ? $" ({root.transform.childCount} children)" : ""));
        }
        return 0;
    }
}

// Runs the frame loop with an input script; also used by the tests.
public class Host
{
    readonly List<(int from, int to, string name)> _steps = new List<(int, int, string)>();
    readonly HashSet<Transform> _drawn = new HashSet<Transform>();
    readonly HashSet<string> _held = new HashSet<string>();

    public Host(string script)
    {
        foreach (string step in script.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = step.Split(':', 2);
            string[] range = parts[0].Split('-');
            int from = int.Parse(range[0]);
            _steps.Add((from, range.Length > 1 ? int.Parse(range[1]) : from + 2, parts[1]));
        }
    }

    public bool PrintDrawnText { get; set; } = true;

    public int Run(string scene, int frameLimit)
    {
        // Numbers in the log read the same on every machine; the game's language follows the UI culture.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(scene);
        int frame = 0;
        while (frame < frameLimit && !EngineHost.QuitRequested)
        {
            ApplyInput(frame);
            EngineHost.Step();
            frame++;
            if (PrintDrawnText) PrintNewText(frame);
        }
        return frame;
    }

    void ApplyInput(int frame)
    {
        foreach (var (from, to, name) in _steps)
        {
            if (frame == from && name == "detach") InputManager.DetachDevice(Scenes.Pad);
            else if (frame == from && name == "attach") InputManager.AttachDevice(Scenes.Pad);
            else if (name.StartsWith("mixer:") || name == "waveclear" || name == "alienoidsurge")
            {
                if (frame == from) Scenes.SurgeCommand(name);
            }
            else if (frame >= from && frame <= to + 1 && name != "detach" && name != "attach")
            {
                Set(name, frame <= to);
            }
        }
        UnityEngine.Input.SetAnyKey(_held.Count > 0);
    }

    void Set(string name, bool down)
    {
        if (down) _held.Add(name); else _held.Remove(name);
        if (Enum.TryParse(name, out Key key)) InputManager.SetKey(key, down);
        else if (Enum.TryParse(name, out InputControlType control)) Scenes.Pad.SetControl(control, down ? 1f : 0f);
        else throw new ArgumentException("Unknown input: " + name);
    }

    // Charset's text objects are named after their text; print each one as it first appears.
    void PrintNewText(int frame)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name.StartsWith("Text: ") && _drawn.Add(t))
            {
                EngineHost.Log($"[{frame}] drew {t.name}");
            }
        }
    }
}

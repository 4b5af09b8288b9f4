using System;
using System.Collections.Generic;
using System.IO;
using HSGlobals;
using UnityEngine;
using Xunit;

// Runs a scene through the example's host as a fresh launch of the game would and returns its log.
public static class TestGame
{
    public static PlayerSettings Player => PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);

    // A new settings folder each run, unless relaunch keeps the last one (a restart of the game);
    // setUp changes the loaded settings before the scene starts, and look is called at the start of
    // each frame.
    public static List<string> Run(string scene, string script, int frames, Action<PlayerSettings> setUp = null, bool relaunch = false, Action look = null)
    {
        var log = new List<string>();
        EngineHost.Reset();
        if (!relaunch)
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        }
        InitialEngagementPrompt._firstLaunchOrRelaunch = true;
        InitialEngagementPrompt._userSwitch = false;
        GameGlobals.IsSystemPromptDisplayed = false;
        PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null);
        setUp?.Invoke(Player);
        Action<string> hostLog = EngineHost.Log;
        EngineHost.Log = log.Add;
        EngineHost.FrameStarted += look;
        try
        {
            new Host(script).Run(scene, frames);
        }
        finally
        {
            EngineHost.Log = hostLog;
            EngineHost.FrameStarted -= look;
        }
        return log;
    }

    // Each part is found in a later line than the one before.
    public static void InOrder(List<string> log, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            at = log.FindIndex(at, line => line.Contains(part)) + 1;
            Assert.True(at > 0, "Not found in order: " + part);
        }
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part, as example/ does it: a fresh scene and save folder, the boot scene's objects,
/// frames until the game's start has run.
/// </summary>
public static class Boot
{
    public static void Start(string saveFolder = null)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = saveFolder ?? NewSaveFolder();
        EngineLoop.LoadScene("GameUIControl", "Panel_Main", "Panel_Control", "UIConfirmationBox", "Panel_Money", "MapManager", "RoleManager", "PlayerControl", "GameStart");
        EngineLoop.Run(5);
    }

    public static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }
}

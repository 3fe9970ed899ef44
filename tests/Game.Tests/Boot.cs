using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part, as example/ does it: a fresh scene and save folder, the boot scene's objects,
/// frames until the game's start has run and its connection was answered.
/// </summary>
public static class Boot
{
    public static void Start(string saveFolder = null)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = saveFolder ?? NewSaveFolder();
        EngineLoop.LoadScene("GameUIControl", "Panel_Main", "Panel_Control", "UIConfirmationBox", "Panel_Money", "MapManager", "RoleManager", "PlayerControl", "GameStart", "RemoteCommunicationMar", "Panel_NetWait");
        EngineLoop.Run(5);
        // The start's connection to the game server: frames, in real time, until it was answered.
        GameObject spinner = Panel_NetWait.Instance.transform.Find("m_NetWait").gameObject;
        for (int i = 0; i < 600 && spinner.activeSelf; i++)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(2);
        }
    }

    public static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }
}

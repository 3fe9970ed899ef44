// The engine's part of the start: loads the boot scene (placeholders of its objects, see PLAN.md),
// runs frames through the stand-in's frame driver and prints what came up. The game's own start is
// GameStart in src/. The saves go to the folder given as the first argument (./save by default).
using System;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        EngineLoop.LoadScene("GameUIControl", "Panel_Main", "Panel_Control", "UIConfirmationBox", "Panel_Money", "MapManager", "RoleManager", "PlayerControl", "GameStart", "RemoteCommunicationMar", "Panel_NetWait");
        EngineLoop.Run(30);
        // The start connects to the game server (README: the stand-in server): frames, in real time,
        // until the answer came and the wait spinner stopped.
        GameObject spinner = Panel_NetWait.Instance.transform.Find("m_NetWait").gameObject;
        for (int i = 0; i < 600 && spinner.activeSelf; i++)
        {
            EngineLoop.Frame();
            Thread.Sleep(10);
        }

        DataManager saves = DataManager.I;
        Console.WriteLine("save slots in " + Application.persistentDataPath + ": " + saves.Size());
        for (int i = 0; i < saves.Size(); i++)
        {
            Console.WriteLine("  " + i + ": " + saves.GetSaveName(i) + ", " + saves.GetDataTime(i) + ", " + saves.GetDataArea(i));
        }
        Console.WriteLine("current slot: " + saves.currIndex);
        GameData data = saves.currData;
        PlayerControl player = PlayerControl.Instance;
        Console.WriteLine("player: map " + data.mapType + ", area " + data.areaType + ", tile (" + player.tX + ", " + player.tY + ")");
        Console.WriteLine("map loaded: " + MapManager.Instance.currMap.name + ", area " + TransferManager.Instance.currGameArea);
        Console.WriteLine("roles: " + RoleManager.Instance.GetTaskNPCData().Count + " task NPCs and " + RoleManager.Instance.GetNoTaskNPCData().Count + " others in the tables; k10001 waits in " + data.GetTaskNPCLoadData("k10001").areaType);
        Console.WriteLine("items registered: " + ItemManager.Instance.GetItems<Item>().Count);
        Console.WriteLine("missions registered: " + MissionManager.Instance.GetMissions<Mission>().Count);
        RemoteCommunicationMar server = RemoteCommunicationMar.Instance;
        Console.WriteLine("game server " + server.tIP + ":" + server.tPort + ": " + (TCPManager.Instance.IsConnected ? "reached" : "not reached"));
        Console.WriteLine("UI root: " + GameUIControl.Instance.name + ", control allowed: " + GameUIControl.Instance.IsAllowControl());

        // The player saves from the game's menu; a second run loads this save.
        if (saves.currIndex < 0)
        {
            saves.SaveData("save " + (saves.Size() + 1));
        }
        else
        {
            saves.ReplaceData();
        }
        Console.WriteLine("saved: slot " + saves.currIndex + " of " + saves.Size());
    }
}

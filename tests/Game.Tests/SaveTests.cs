/*
 * Tests save slots, new-game setup, cloud data switching, currency guards, paid diamond purchases,
 * gift resets, the error pop-up, network time, texture groups and the update check. Each test
 * calls Boot.Start to bring up the game, then drives DataManager.I and the other singletons,
 * stepping frames with EngineLoop where work completes later. Slot tests read the files under
 * Paths.savePath to confirm what was written. The last tests pin the rules behind slot numbering,
 * currency limits and daily reset times.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Save slots, new game, cloud switch, currency, diamond purchase, gift reset, error pop-up,
/// network time, textures and the update check (issue 3).
/// </summary>
public class SaveTests
{
    /// <summary>
    /// Builds the path of a numbered save file; the tests show numbering starts at 1, so the first
    /// SaveData writes gdata_1.
    /// </summary>
    static string SaveFile(int n)
    {
        return Paths.savePath + "Save/gdata_" + n + ".unity3d";
    }

    /// <summary>
    /// Reads the current data on every access, so it follows any object that Boot.Start, LoadData
    /// or LoadNetData puts in place.
    /// </summary>
    static GameData Data
    {
        get { return DataManager.I.currData; }
    }

    // Jobs

    [Fact]
    public void SlotsAreListedNewestFirstReplacedAndSavedLater()
    {
        Boot.Start();
        DataManager dm = DataManager.I;
        Assert.True(dm.SaveData("one"));
        Assert.True(dm.SaveData("two"));

        // The index file lists slots newest first: after saving "one" (file 1) and then "two"
        // (file 2), position 0 holds file 2.
        JArray index = JArray.Parse(File.ReadAllText(Paths.savePath + "Save/index.unity3d"));
        Assert.Equal(new[] { 2, 1 }, new[] { (int)index[0]["_index"], (int)index[1]["_index"] });
        Assert.Equal("two", dm.GetSaveName(0));
        Assert.Equal(Data.date, dm.GetDataTime(0));
        Assert.NotEqual("", dm.GetDataTime(0));
        Assert.Equal(TransferManager.Instance.GetGameAreaName(GameAreaType.WO_T1_H4_L2), dm.GetDataArea(0));

        // Position 1 is the older slot, "one", which lives in file 1.
        Assert.True(dm.LoadData(1));
        Assert.Equal("one", Data.fileName);
        Data.playerName = "changed";
        bool saved = false;
        // The save completes later through the callback, so frames are stepped until it fires or
        // five steps pass.
        dm.TrySaveGameData(() => saved = true);
        EngineLoop.RunUntil(() => saved, 5);
        Assert.True(saved);
        // Replacing a loaded slot moves it to position 0 and rewrites its own file, so the slot
        // count stays at 2.
        Assert.Equal(0, dm.currIndex);
        Assert.Equal("one", dm.GetSaveName(0));
        Assert.Equal("changed", JCUtils.Deserialize<GameData>(File.ReadAllText(SaveFile(1))).playerName);
        Assert.Equal(2, dm.Size());
    }

    [Fact]
    public void NewGamePlacesTheStartNPCsAndUpgradesPlaceLaterOnes()
    {
        Boot.Start();
        // A fresh game already places these task NPCs before any upgrade step runs.
        Assert.Equal(GameAreaType.WO_T2_H4_L1, Data.GetTaskNPCLoadData("k10005").areaType);
        Assert.Equal(GameAreaType.WO_T3_H2_L1, Data.GetTaskNPCLoadData("k10035").areaType);
        Assert.Equal(GameAreaType.TH_T1, Data.GetTaskNPCLoadData("k14043").areaType);
        Assert.Equal(LoadState.LoadAndActive, Data.GetTaskNPCLoadData("k14025").loadState);
        Assert.Equal(LoadState.DoNotLoad, Data.GetTaskNPCLoadData("k12005").loadState);

        // The upgrade steps run in this order; afterwards k12005 switches from DoNotLoad to
        // LoadAndActive and other NPCs move or are hidden.
        DataManager.Upgrade_2_6_1(Data);
        DataManager.Upgrade_2_8_0(Data);

        Assert.Equal(LoadState.LoadAndActive, Data.GetTaskNPCLoadData("k12005").loadState);
        Assert.Equal(GameAreaType.WI_F1_A1, Data.GetTaskNPCLoadData("k11005").areaType);
        Assert.Equal(LoadState.LoadAndInactive, Data.GetNPCLoadData("k10078").loadState);
    }

    [Fact]
    public void CloudSwitchTakesTheDataWithoutASlotAndAsksForTheUpload()
    {
        Boot.Start();
        GameData net = new GameData { fileName = "net" };
        // The given object becomes the current data by reference, start NPCs are filled in, and no
        // save slot is created.
        Assert.True(DataManager.I.LoadNetData(net));
        Assert.Same(net, Data);
        Assert.NotNull(Data.GetTaskNPCLoadData("k10001"));
        Assert.Equal(0, DataManager.I.Size());

        Assert.Null(UISingleton<Panel_NetVerSaveOrLoad>.Instance);
        // With false as the second argument, the switch takes effect only after a few frames and
        // then opens the upload panel.
        Assert.True(DataManager.I.ReplaceNetData(new GameData { fileName = "net2" }, false));
        EngineLoop.Run(3);
        Assert.Equal("net2", Data.fileName);
        Assert.NotNull(UISingleton<Panel_NetVerSaveOrLoad>.Instance);

        // With cloud data current, saving fills NetVerUtil's local save model, kind "l", instead
        // of a slot file.
        DataManager.I.SaveCurrentData();
        Assert.Equal("l", NetVerUtil.Instance.localSaveModel.kind);
        Assert.Equal("net2", JCUtils.Deserialize<GameData>(NetVerUtil.Instance.localSaveModel.data).fileName);
    }

    [Fact]
    public void CurrencyChangesGoThroughTheGuard()
    {
        Boot.Start();
        Assert.True(Data.ChangeGold(500));
        Assert.True(Data.ChangeDiamond(30));
        Assert.True(GameDataUtil.ChangeGCTicket(2));
        // 500 - 200 leaves 300 gold; diamonds and game center tickets are tracked separately.
        Assert.True(Data.ChangeGold(-200));
        Assert.Equal(300, Data.GetGold());
        Assert.Equal(30, Data.GetDiamond());
        Assert.Equal(2, GameDataUtil.GetGameCenterTicket());
    }

    [Fact]
    public void DiamondsComeOnlyWithAPaidPurchase()
    {
        Boot.Start();
        GameUIControl.Instance.LoadUINP(GameUIType.panel_Mall, null);
        EngineLoop.RunUntil(() => Panel_Mall.Instance != null, 10);
        Item diamonds = ItemManager.Instance.GetItem(3901);

        // Without a paid purchase the mall item grants nothing.
        diamonds.ApplyUsingByMallPanel();
        EngineLoop.Run(3);
        Assert.Equal(0, Data.GetDiamond());

        // After a paid purchase 60 diamonds arrive and the awards panel shows one row with the
        // name key, "x60" and the diamond icon.
        Billing.SetNextPaid();
        diamonds.ApplyUsingByMallPanel();
        EngineLoop.Run(3);
        Assert.Equal(60, Data.GetDiamond());
        AwardsItem row = Panel_GetAwards.Instance.GetComponentInChildren<AwardsItem>(true);
        Assert.Equal("k80003", row.transform.Find("labName").GetComponent<UILabel>().text);
        Assert.Equal("x60", row.transform.Find("labCount").GetComponent<UILabel>().text);
        Assert.Equal("icon_Resource_zuanshi", row.transform.Find("texIcon").GetComponent<UITexture>().mainTexture.name);
    }

    [Fact]
    public void AFlaggedGiftResetClearsTheGiftsAtTheNextStart()
    {
        // A separate folder lets the second Boot.Start reload the save written here.
        string folder = Boot.NewSaveFolder();
        Boot.Start(folder);
        Data.GiftID.Add(7);
        Data.CurrdataClick = "c";
        Data.CurrdataTime = "t";
        Data.GiftReset = true;
        DataManager.I.SaveData("gift");

        // Restarting from the flagged save clears the gift IDs, empties the click and time strings
        // and lowers the flag.
        Boot.Start(folder);

        Assert.Empty(Data.GiftID);
        Assert.Equal("", Data.CurrdataClick + Data.CurrdataTime);
        Assert.False(Data.GiftReset);
    }

    [Fact]
    public void ErrorPopUpButtonsHideAndRunTheCallback()
    {
        Boot.Start();
        EngineLoop.LoadScene("ErrorTipspanel");
        EngineLoop.Run(1);
        ErrorTipspanel panel = ErrorTipspanel.Instance;
        Transform t = panel.transform;
        int runs = 0;

        // The confirm button runs the callback once and hides the panel.
        panel.ErrorInfoShow("k2040", () => runs++);
        Assert.Equal("k2040", t.Find("m_MessageContainer").GetComponent<UILabel>().text);
        EngineLoop.Click(t.Find("m_TipsConfirmBtn").gameObject);
        Assert.Equal(1, runs);
        Assert.False(panel.gameObject.activeSelf);

        // The numeric overload turns the sign-in code into its message key.
        panel.ErrorInfoShow((uint)SIGNIN_CODE.ACCOUNT_NOT_SIGNIN, () => runs++);
        Assert.Equal("k2032", t.Find("m_MessageContainer").GetComponent<UILabel>().text);
        // Cancel hides the panel without running the callback, so runs stays at 1.
        EngineLoop.Click(t.Find("m_TipsCanelBtn").gameObject);
        Assert.Equal(1, runs);
        Assert.False(panel.gameObject.activeSelf);

        bool hiddenFirst = false;
        // The callback records whether the panel was already hidden, which proves the middle
        // button hides before calling back.
        panel.ErrorInfoShow("k2040", () => hiddenFirst = !panel.gameObject.activeSelf);
        EngineLoop.Click(t.Find("m_TipsMidBtn").gameObject);
        Assert.True(hiddenFirst);
    }

    [Fact]
    public void NetworkTimeComesFromTheTimeServiceOrNull()
    {
        Boot.Start();
        string stamp = "none";
        TimeStandIn.Start();
        try
        {
            // The timestamp arrives through a callback, so frames are stepped until it replaces
            // the "none" marker.
            DateTimeHelper.GetTimeStamp(s => stamp = s);
            EngineLoop.RunUntil(() => stamp != "none", 100000);
        }
        finally
        {
            TimeStandIn.Stop();
        }
        // A stamp from the time service converts to a date within one minute of the local clock.
        Assert.InRange((DateTimeHelper.GetWorldDate(stamp) - DateTime.Now).TotalMinutes, -1, 1);

        stamp = "none";
        // Pointing the service URL at an unreachable port makes GetTimeStamp report null; the
        // redirect is removed afterwards so later tests reach the service.
        WWW.redirects[TimeStandIn.ServiceUrl] = "http://127.0.0.1:9/";
        try
        {
            DateTimeHelper.GetTimeStamp(s => stamp = s);
            EngineLoop.RunUntil(() => stamp != "none", 100000);
        }
        finally
        {
            WWW.redirects.Remove(TimeStandIn.ServiceUrl);
        }
        Assert.Null(stamp);
    }

    [Fact]
    public void TexturesLoadUnderTheMaskAndUnloadByGroup()
    {
        Boot.Start();
        Texture tex = null;
        // The load mask shows while the texture loads and hides once it is done, two frames later.
        TextureManager.Instance.LoadUncompressed("icon_a", 9, (Texture t) => tex = t);
        Assert.True(GameUIControl.Instance.loadMask.activeSelf);
        EngineLoop.Run(2);
        Assert.False(GameUIControl.Instance.loadMask.activeSelf);
        Assert.Equal("icon_a", tex.name);
        // Loaded textures are cached under their group number, and UnLoad(9) drops the whole
        // group.
        Assert.Same(tex, TextureManager.Instance.Get2("icon_a", 9));
        TextureManager.Instance.UnLoad(9);
        Assert.Null(TextureManager.Instance.Get2("icon_a", 9));
    }

    [Fact]
    public void TheUpdateCheckReportsNoUpdate()
    {
        Boot.Start();
        bool? hasNew = null;
        string notes = null;
        // The callback runs before Check returns, so its values are asserted at once.
        MonoSingleton<VersionUpdate>.Instance.Check((b, s) => { hasNew = b; notes = s; });
        Assert.False(hasNew);
        Assert.Equal("", notes);
    }

    // Rules

    [Fact]
    public void AHandEditedCurrencyIsPutBackBeforeTheNextChange()
    {
        Boot.Start();
        Data.ChangeDiamond(40);
        // Writing the field directly bypasses the guard; the next change restores the guarded 40
        // and applies -10, leaving 30 rather than 99989.
        Data.diamond = 99999;
        Assert.True(Data.ChangeDiamond(-10));
        Assert.Equal(30, Data.diamond);
    }

    [Fact]
    public void AnOverdraftIsRefusedAndChangesNothing()
    {
        Boot.Start();
        Data.ChangeGold(30);
        // 30 - 50 would go below zero, so the change returns false and the balance stays at 30.
        Assert.False(Data.ChangeGold(-50));
        Assert.Equal(30, Data.GetGold());
    }

    [Fact]
    public void CreditsStopAtTheCap()
    {
        Boot.Start();
        // Starting 10 below MaxSize, adding 20 is accepted but clamps the balance at MaxSize.
        Data.ChangeGold(GameDataUtil.MaxSize - 10);
        Assert.True(Data.ChangeGold(20));
        Assert.Equal(GameDataUtil.MaxSize, Data.GetGold());
    }

    [Fact]
    public void ANewSaveTakesTheSmallestUnusedFileNumber()
    {
        Boot.Start();
        DataManager dm = DataManager.I;
        dm.SaveData("1");
        dm.SaveData("2");
        dm.SaveData("3");
        // Position 1 of the order 3, 2, 1 is save "2", so file 2 is deleted.
        Assert.True(dm.DeleteData(1));
        Assert.False(File.Exists(SaveFile(2)));

        // The new save reuses file 2, the smallest free number, and still goes to the front: "4",
        // "3", "1".
        Assert.True(dm.SaveData("4"));

        Assert.True(File.Exists(SaveFile(2)));
        Assert.Equal(new[] { "4", "3", "1" }, new[] { dm.GetSaveName(0), dm.GetSaveName(1), dm.GetSaveName(2) });
    }

    [Fact]
    public void AfterADeleteTheCurrentSlotIsStillTheOneReplaced()
    {
        Boot.Start();
        DataManager dm = DataManager.I;
        dm.SaveData("a");
        dm.SaveData("b");
        // Slot order is b, a; loading position 1 picks "a", which lives in file 1.
        Assert.True(dm.LoadData(1));
        // Deleting "b" at position 0 shifts "a" down, so currIndex follows it to 0.
        Assert.True(dm.DeleteData(0));
        Assert.Equal(0, dm.currIndex);

        Data.playerName = "again";
        // ReplaceData writes back to file 1 without adding a slot or recreating file 2.
        Assert.True(dm.ReplaceData());

        Assert.Equal(1, dm.Size());
        Assert.False(File.Exists(SaveFile(2)));
        Assert.Equal("again", JCUtils.Deserialize<GameData>(File.ReadAllText(SaveFile(1))).playerName);
    }

    [Fact]
    public void AFailedSaveOrDeleteKeepsTheCurrentSlotOnTheLoadedSave()
    {
        Boot.Start();
        DataManager dm = DataManager.I;
        dm.SaveData("a");
        dm.SaveData("b");
        Assert.True(dm.LoadData(1));
        // The new save's file can't be written (a folder holds its name).
        Directory.CreateDirectory(SaveFile(3));
        Assert.False(dm.SaveData("c"));
        Assert.Equal(1, dm.currIndex);
        // Nothing can be written in the save folder (a file holds its name).
        string folder = Paths.savePath + "Save";
        Directory.Move(folder, folder + "_");
        File.WriteAllText(folder, "");
        // With a file where the save folder belongs, saving fails while currIndex stays on the
        // loaded slot.
        Assert.False(dm.SaveData("c"));
        Assert.Equal(1, dm.currIndex);
        Assert.False(dm.DeleteData(0));
        Assert.Equal(0, dm.currIndex);
        // The index can't be written (a folder holds its name).
        File.Delete(folder);
        Directory.Move(folder + "_", folder);
        // A folder at the index file's path makes the slot files writable while the index write
        // still fails.
        File.Delete(folder + "/index.unity3d");
        Directory.CreateDirectory(folder + "/index.unity3d");
        Assert.False(dm.SaveData("d"));
    }

    [Fact]
    public void TheNextResetIsTheFirstTimeAfterTheOldOneNextDayWhenNoneIsLeft()
    {
        List<int[]> times = new List<int[]> { new[] { 5, 0, 0 }, new[] { 20, 0, 0 } };
        DateTime old = new DateTime(2024, 3, 1, 21, 30, 0);
        // With reset times of 05:00 and 20:00, an old time of 21:30 has none left that day, so the
        // next reset is 05:00 the next day; from 11:30 it is 20:00 the same day.
        Assert.Equal(new DateTime(2024, 3, 2, 5, 0, 0), DateTimeHelper.FindNextDate(old, times));
        Assert.Equal(new DateTime(2024, 3, 1, 20, 0, 0), DateTimeHelper.FindNextDate(old.AddHours(-10), times));
        // Cross is true at 04:59, before the next reset at 05:00, and false from 05:00 on.
        Assert.True(DateTimeHelper.Cross(new DateTime(2024, 3, 2, 4, 59, 0), old, times));
        Assert.False(DateTimeHelper.Cross(new DateTime(2024, 3, 2, 5, 0, 0), old, times));
    }
}

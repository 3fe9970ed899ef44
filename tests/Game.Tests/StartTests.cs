/*
 * Checks the boot path: with no save, Boot.Start gives a fresh game in the wood area at tile
 * 164,37, with mission 2131 set up and NPC k10001 active. A save written by DataManager into a new
 * folder is then listed, selected as index 0 and restored by the next start on that folder.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartBeginsANewGameInTheWoodWhenThereIsNoSave()
    {
        Boot.Start();

        GameData data = DataManager.I.currData;
        Assert.Equal(0, DataManager.I.Size());
        Assert.Equal(MapAreaType.TM_Wood, data.mapType);
        Assert.Equal(GameAreaType.WO_T1_H4_L2, TransferManager.Instance.currGameArea);
        Assert.Equal(164, PlayerControl.Instance.tX);
        Assert.Equal(37, PlayerControl.Instance.tY);
        Assert.IsType<Mission_M_57_1>(MissionManager.Instance.GetMission(2131));
        Assert.Equal(LoadState.LoadAndActive, data.GetTaskNPCLoadData("k10001").loadState);
    }

    [Fact]
    public void ASaveWrittenByTheDataManagerIsLoadedByTheNextStart()
    {
        string folder = Boot.NewSaveFolder();
        Boot.Start(folder);
        DataManager.I.currData.playerName = "p1";
        PlayerControl.Instance.SetRolePoint(160, 37);
        Assert.True(DataManager.I.SaveData("first"));

        // The second start uses the same folder, so it has to read the save back from there. The
        // player name and the x tile set before saving show that it did.
        Boot.Start(folder);

        Assert.Equal(1, DataManager.I.Size());
        Assert.Equal("first", DataManager.I.GetSaveName(0));
        Assert.Equal(0, DataManager.I.currIndex);
        Assert.Equal("p1", DataManager.I.currData.playerName);
        Assert.Equal(160, PlayerControl.Instance.tX);
    }
}

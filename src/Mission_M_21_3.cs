using UnityEngine;

public class Mission_M_21_3 : Mission
{
    NPCBase yiyi;
    PlayerControl player;

    /// <summary>
    /// The area where the next NPC is placed.
    /// </summary>
    private GameAreaType nextArea = GameAreaType.FI_T1_H7_L1;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        // This step expects a BattleMissionParam. Any other parameter type throws on the cast.
        yiyi = ((BattleMissionParam)mp).npc;
        
        Procedure01();

        yiyi.RemoveTaskSign();
    }

    void Procedure01()
    {
        yiyi.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData npcdata = yiyi.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        // Only the saved data of k10020 is set. It appears in FI_T1_H7_L1, and its sign goes into
        // taskSignType.
        npcdata = DataManager.I.currData.GetTaskNPCLoadData("k10020"); //隋伊伊

        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;        
        npcdata.areaType = nextArea;
        npcdata.taskSignType = TaskSignType.ContinueM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

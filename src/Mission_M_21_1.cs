using UnityEngine;

public class Mission_M_21_1 : Mission
{
    NPCBase eall;
    PlayerControl player;

    /// <summary>
    /// The area where the next NPC is placed.
    /// </summary>
    private GameAreaType nextArea = GameAreaType.FI_T1_H9_L2;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        // This step expects a BattleMissionParam. Any other parameter type throws on the cast.
        eall = ((BattleMissionParam)mp).npc;
        
        Procedure01();

        eall.RemoveTaskSign();
    }

    void Procedure01()
    {
        eall.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData npcdata = eall.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        // Only the saved data of k10017 is set. It appears in FI_T1_H9_L2, and its sign goes into
        // taskSignType.
        npcdata = DataManager.I.currData.GetTaskNPCLoadData("k10017"); //炎刃大師

        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;        
        npcdata.areaType = nextArea;
        npcdata.taskSignType = TaskSignType.ContinueM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

using UnityEngine;

public class Mission_M_21_2 : Mission
{
    NPCBase mondo;
    PlayerControl player;

    /// <summary>
    /// The area where the next NPC is placed.
    /// </summary>
    private GameAreaType nextArea = GameAreaType.FI_T1_H3_L1;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        // This step expects a BattleMissionParam. Any other parameter type throws on the cast.
        mondo = ((BattleMissionParam)mp).npc;
        
        Procedure01();

        mondo.RemoveTaskSign();
    }

    void Procedure01()
    {
        mondo.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData npcdata = mondo.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        // Only the saved data of k10019 is set. It appears in FI_T1_H3_L1, and its sign goes into
        // taskSignType.
        npcdata = DataManager.I.currData.GetTaskNPCLoadData("k10019"); //龍鱗騎士·蒙多

        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;        
        npcdata.areaType = nextArea;
        npcdata.taskSignType = TaskSignType.ContinueM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

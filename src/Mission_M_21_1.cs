using UnityEngine;

public class Mission_M_21_1 : Mission
{
    NPCBase eall;
    PlayerControl player;

    /// <summary>
    /// Cast to GameAreaType when the next NPC is placed. The number has to match an enum value.
    /// </summary>
    private int nextAreaID = 209;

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

        // Only the saved data of k10017 is set. It appears in area 209, and its sign goes into
        // taskSignType.
        npcdata = DataManager.I.currData.GetTaskNPCLoadData("k10017"); //炎刃大師

        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;        
        npcdata.areaType = (GameAreaType)nextAreaID;
        npcdata.taskSignType = TaskSignType.ContinueM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

/*
 * After a dialog, the NPC from the mission parameter stops battling. The saved load data for key
 * k10036 gets the next main mission, and its finish sign is written into taskSignType rather than
 * added to a live NPC.
 */
using UnityEngine;

public class Mission_M_21_4 : Mission
{
    NPCBase duoer;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        duoer = ((BattleMissionParam)mp).npc;
        
        Procedure01();

        duoer.RemoveTaskSign();
    }

    void Procedure01()
    {
        duoer.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData npcdata = duoer.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        npcdata = DataManager.I.currData.GetTaskNPCLoadData("k10036"); //埃爾

        // The load state and area of this saved data stay as they were, and only the mission
        // fields change.
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;        
        npcdata.taskSignType = TaskSignType.FinishM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

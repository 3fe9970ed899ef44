/*
 * After a dialog, the NPC from the mission parameter is given the next main mission, a battle
 * state that sends the mission parameter, and an accept sign. Player control is allowed again only
 * at the end of Procedure02.
 */
using UnityEngine;

public class Mission_M_21_5 : Mission
{
    NPCBase eall;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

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
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;        
        eall.AddTaskSign(TaskSignType.AcceptM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

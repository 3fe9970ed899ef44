/*
 * Opens a dialog with the NPC from the mission parameter, then gives that same NPC the next main
 * mission with an accept sign. Player control stays disallowed from HandleParam until Procedure02
 * ends.
 */
using UnityEngine;

public class Mission_M_18_2 : Mission
{
    NPCBase billy;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        billy = ((BattleMissionParam)mp).npc;

        Procedure01();

        billy.RemoveTaskSign();
    }

    void Procedure01()
    {
        billy.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    //安排接任務
    void Procedure02()
    {
        // Only the mission id and battle state change, and the saved load state is left as it was.
        NPCLoadData npcdata = billy.loadData;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        billy.AddTaskSign(TaskSignType.AcceptM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

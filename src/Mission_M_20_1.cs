/*
 * After a dialog, the NPC from the mission parameter is set not to battle. The live NPC with key
 * k10036 is then given the next main mission and a finish sign, and the mission completes with
 * control returned.
 */
using UnityEngine;

public class Mission_M_20_1 : Mission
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

    void Procedure02()
    {
        NPCLoadData npcdata = billy.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        // This fetches a live NPC object, not only its saved data, so AddTaskSign can be called on
        // it directly.
        NPCBase nextNPC = RoleManager.Instance.GetNPCByNameKey("k10036"); //埃爾

        npcdata = nextNPC.loadData;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nextNPC.AddTaskSign(TaskSignType.FinishM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

/*
 * Hands the story on from the NPC in the mission parameter to the NPC found by key k10015. After a
 * dialog, the first NPC is set to load active without battle, and the second gets the next main
 * mission with a finish sign. Player control is disallowed in HandleParam and allowed again only
 * at the end of Procedure02.
 */
using UnityEngine;

public class Mission_M_18_1 : Mission
{
    NPCBase monika;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        // The cast throws if mp is not a BattleMissionParam, and the NPC it carries is the one
        // whose sign is removed.
        monika = ((BattleMissionParam)mp).npc;
        
        Procedure01();

        monika.RemoveTaskSign();
    }

    void Procedure01()
    {
        monika.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData npcdata = monika.loadData;
        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        NPCBase nextNPC = RoleManager.Instance.GetNPCByNameKey("k10015"); //皮瑞纳

        npcdata = nextNPC.loadData;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nextNPC.AddTaskSign(TaskSignType.FinishM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

/*
 * After a dialog with the NPC from the mission parameter, a second NPC is switched on and given
 * the next main mission with a continue sign. The first NPC is then set not to battle, and the
 * mission completes with control returned.
 */
using UnityEngine;

public class Mission_M_19_1 : Mission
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
        NPCBase nextNPC = RoleManager.Instance.GetNPCByNameKey("k10016"); //赫緹

        //激活
        nextNPC.gameObject.SetActive(true);
        // The object was activated just above, and the saved data is set to load and active as
        // well, so the NPC is visible now and also marked active in its saved state.
        NPCLoadData npcdata = nextNPC.loadData;
        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nextNPC.AddTaskSign(TaskSignType.ContinueM);

        npcdata = billy.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

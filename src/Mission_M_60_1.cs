/*
 * Finds the NPC with key k10069 in the current area and shows an exclamation mark over the player.
 * It then walks the player beside that NPC and hands the NPC the next main mission with a finish
 * sign. The NPC's dialog opens only after the mission has completed.
 */
using UnityEngine;

public class Mission_M_60_1 : Mission
{
    NPCBase fisher;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();
        RoleManager.Instance.FindNPCInCurrArea("k10069", npc => 
        {
            fisher = npc;
            Procedure00();
        });
    }

    void Procedure00()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(player, Procedure01);
    }

    void Procedure01()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // Distances come from positions read before any move, so player 10,5 and NPC 14,9 give 5
        // right and then 4 up, ending one column past the NPC before a zero-length step left.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, fisher.tX - player.tX + 1, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, fisher.tY - player.tY, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0, 0.1f));
        player.StartMove(node, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData npcdata = fisher.loadData;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        fisher.AddTaskSign(TaskSignType.FinishM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();

        MonoSingleton<UIDialogMenu>.Instance.Open(fisher, null);
    }
}

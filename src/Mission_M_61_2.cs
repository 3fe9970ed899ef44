using UnityEngine;

/// <summary>
/// Walks the player, runs a story battle, then makes NPC k10070 the next quest-giver.
/// </summary>
public class Mission_M_61_2 : Mission
{
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;


        GameUIControl.Instance.NotAllowControl();
        Procedure01();
    }

    //主角走動
    void Procedure01()
    {
        int toX = 111;
        int toY = 64;

        MoveCtrlNode node = new MoveCtrlNode();
        // The up and right distances are computed once, from the tile the player stands on before
        // any of the moves start; the second right move takes off the three tiles of the first.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 3, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, toY - player.tY, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, toX - player.tX - 3, 0.1f));
        player.StartMove(node, Procedure02);
    }

    //戰鬥
    void Procedure02()
    {
        // No second callback is passed to this battle.
        StartStroyBattle(Procedure03, null);
    }

    //設置任務
    void Procedure03()
    {
        NPCLoadData npcdata = DataManager.I.currData.GetTaskNPCLoadData("k10070"); //勞倫索
        // Only the saved data is set here. The sign goes into taskSignType instead of through
        // AddTaskSign on a live NPC.
        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.areaType = GameAreaType.PS_F1_A1;
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        npcdata.taskSignType = TaskSignType.FinishM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

/*
 * Plays a scene in which the k16001 NPC, held in m_DoctorAssistant, appears at tile (67,212),
 * walks to the player, talks, walks again and is then replaced by k10004, staged at (123,80) in
 * FT_T1. Player control is locked in HandleParam and only returned at the end of Procedure06. Each
 * Procedure step is passed as the completion callback of the previous move, mark or dialog, so the
 * steps run strictly in order. The path built in Procedure02 is kept in the node field so
 * Procedure05 can call Reverse on it and walk it again.
 */
using UnityEngine;

public class Mission_M_79_2 : Mission
{
    PlayerControl player;
    NPCBase m_DoctorAssistant;  //医者助手

    MoveCtrlNode node;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { m_DoctorAssistant = npc; }, "k16001", Procedure01);
    }

    void Procedure01()
    {
        m_DoctorAssistant.gameObject.SetActive(true);
        m_DoctorAssistant.SetRolePoint(67,212);
        MapManager.Instance.GetExcalmatoryMark().Play(m_DoctorAssistant, Procedure02);
    }

    void Procedure02()
    {
        m_DoctorAssistant.RemoveTaskSign();
        node = new MoveCtrlNode();
        // The step counts are measured from the fixed start (67,212), not from where the first two
        // steps leave the assistant. Example: a player at (62,204) takes this branch and gets down
        // 1, left 1, down 212-204-1=7 and left 67-62-2=3.
        if (player.tX < m_DoctorAssistant.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, m_DoctorAssistant.tY - player.tY-1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, m_DoctorAssistant.tX - player.tX - 2, 0.1f));
        }
        else if(player.tY <= 206)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, m_DoctorAssistant.tY - player.tY - 2, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, player.tX - m_DoctorAssistant.tX, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
        }
        else
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, m_DoctorAssistant.tY - player.tY - 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, player.tX - m_DoctorAssistant.tX, 0.1f));
        }
        m_DoctorAssistant.StartMove(node, Procedure03);
    }

    void Procedure03()
    {
        m_DoctorAssistant.TowardToRole(player);
        player.TowardToRole(m_DoctorAssistant);
        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure04);
    }

    void Procedure04()
    {
        // Moves k16001's saved state to WZ_F1_A1, inactive and set not to battle, and gives it the
        // next main mission id; this is skipped when no task data exists for the key.
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k16001");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;
            loadData.missionId = GetNextMainMissionId();
            loadData.loadState = LoadState.LoadAndInactive;
            loadData.areaType = GameAreaType.WZ_F1_A1;
            loadData.mapType = MapAreaType.TM_weizi;           
        }
        Procedure05();
    }

    void Procedure05()
    {
        //设置任务节点
        SetState(Mission.State.Completed);
        node.Reverse();
        m_DoctorAssistant.StartMove(node, Procedure06);
        // node is cleared right after it is handed to StartMove, so Procedure02 must have built it
        // before this runs.
        node = null;
    }

    void Procedure06()
    {
        m_DoctorAssistant.gameObject.SetActive(false);
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        loadData.missionId = GetNextMainMissionId();
        loadData.loadState = LoadState.LoadAndInactive;
        loadData.areaType = GameAreaType.FT_T1;
        loadData.mapType = MapAreaType.TM_Fighting;
        loadData.taskSignType = TaskSignType.ContinueM;
        loadData.usePositionSettings = true;
        loadData.x = 123;
        loadData.y = 80;

        GameUIControl.Instance.AllowControl();
    }
}

/*
 * Replays the k16002 dancer offer: exclamation mark, dialog, then a yes/no confirmation. The
 * mission is set Completed in Procedure02 before the answer, when k16002's task data exists.
 * Declining therefore only re-adds the ContinueM sign and returns control. Accepting walks the
 * dancer up 1 and left 1, then stages k10004, k16016 and k16003 in FT_T1_H3_L1.
 */
using UnityEngine;

public class Mission_M_82_1 : Mission {

    PlayerControl player;
    NPCBase m_LegionElite;  //军团精英
    NPCBase m_GoldGirl;     //金牌舞女
    MoveCtrlNode node;
	public override void HandleParam (MissionParam mp)
	{
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { m_GoldGirl = npc; }, "k16002", Procedure00);
        m_GoldGirl.RemoveTaskSign();
        base.HandleParam(mp);
    }

    void Procedure00()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(m_GoldGirl, Procedure01);
    }

    void Procedure01()
    {
        m_GoldGirl.TowardToRole(player);
        player.TowardToRole(m_GoldGirl);
        UIDialogMenu.Instance.Open(pickUpDialogId,Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k16002");
        if (loadData != null)
        {            
            loadData.loadState = LoadState.LoadAndActive;
            loadData.areaType = GameAreaType.FT_T1_H4_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
            loadData.taskSignType = TaskSignType.FinishM;
            //设置任务节点
            SetState(Mission.State.Completed);
        }
        // The prompt is a literal string here, not a localization key as in Mission_M_81_1.
        UISingleton< UIConfirmationBox> .Instance.Show( "是否參加競技大賽", () => {
            Procedure03(true);
        }, () => {
            Procedure03(false);
        });
        
    }

    void Procedure03(bool isTake)
    {
        if (isTake)
        {
            UIDialogMenu.Instance.Open(successDialogId, Procedure04);
        }
        else
        {
            UIDialogMenu.Instance.Open(undoneDialogId, Procedure04F);
        }

        // This runs right after the dialog is opened, so the sign is removed on both answers;
        // Procedure04F adds ContinueM back on refusal.
        m_GoldGirl.RemoveTaskSign();
    }

    void Procedure04()
    {
        node = new MoveCtrlNode();
        // The path is fixed at up 1 and left 1, and Procedure05 then turns her right.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        m_GoldGirl.StartMove(node, Procedure05);
        node = null;
    }

    void Procedure04F()
    {
        m_GoldGirl.AddTaskSign(TaskSignType.ContinueM);
        GameUIControl.Instance.AllowControl(); 
    }

    /// <summary>
    /// Completion is set again here, only when k16016's data exists. Control comes back only when
    /// k16003's data exists. k10004 is staged inactive while the other two load active, and each
    /// Debug.Log prints the mission id the NPC now carries.
    /// </summary>
    void Procedure05()
    {
        m_GoldGirl.SetDirection(RoleDir.right);
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k16003");
        NPCLoadData loadMember = DataManager.I.currData.GetTaskNPCLoadData("k16016");
        NPCLoadData loadRival = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        if (loadRival != null)
        {
            loadRival.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadRival.missionId = GetNextMainMissionId();
            Debug.Log("ldr " + loadRival.missionId);
            loadRival.loadState = LoadState.LoadAndInactive;
            loadRival.areaType = GameAreaType.FT_T1_H3_L1;
            loadRival.mapType = MapAreaType.TM_Fighting;
        }
        if (loadMember != null)
        {
            loadMember.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadMember.missionId = GetNextMainMissionId();
            Debug.Log("ldm " + loadMember.missionId);
            loadMember.loadState = LoadState.LoadAndActive;
            loadMember.areaType = GameAreaType.FT_T1_H3_L1;
            loadMember.mapType = MapAreaType.TM_Fighting;

            //设置任务节点
            SetState(Mission.State.Completed);
        }
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.BattleAndSendMissionParam;

            loadData.missionId = GetNextMainMissionId();
            Debug.Log("lde " + loadData.missionId);
            loadData.loadState = LoadState.LoadAndActive;
            loadData.areaType = GameAreaType.FT_T1_H3_L1;
            loadData.mapType = MapAreaType.TM_Fighting;           

            GameUIControl.Instance.AllowControl();
        }
    }
}

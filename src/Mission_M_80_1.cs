/*
 * Brings the k10004 NPC, held in m_DeputyChara, to tile (123,90), walks it up to the player for a
 * dialog, then restages k10004, k16002 and k16105 and walks the NPC off before hiding it. Player
 * control is locked in HandleParam and returned only in the final move's callback. Each step runs
 * as the callback of the previous move or dialog, and the node field holds the path currently
 * being walked.
 */
using UnityEngine;

/// <summary>
/// 第二层前段战斗任务第一步
/// </summary>
public class Mission_M_80_1 : Mission
{
    PlayerControl player;
    NPCBase m_DeputyChara;  //负责人助手

    MoveCtrlNode node;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { m_DeputyChara = npc; }, "k10004", Procedure01);
        base.HandleParam(mp);
    }
    void Procedure01()
    {
        m_DeputyChara.gameObject.SetActive(true);
        m_DeputyChara.SetRolePoint(123, 90);
        m_DeputyChara.RemoveTaskSign();

        node = new MoveCtrlNode();
        // Only columns 123 and 122 are handled; any other column leaves the node empty. Example: a
        // player at (123,96) gives up 96-90-1=5 steps, while a player at (122,96) gives up 6.
        if (player.tX == 123)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, player.tY - m_DeputyChara.tY - 1, 0.1f));
        }
        else if (player.tX == 122)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, player.tY - m_DeputyChara.tY, 0.1f));
        }
        m_DeputyChara.StartMove(node, Procedure02);
    }

    void Procedure02()
    {
        m_DeputyChara.TowardToRole(player);
        player.TowardToRole(m_DeputyChara);

        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure03);
    }

    void Procedure03()
    {
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;
            loadData.missionId = GetNextMainMissionId();
            loadData.loadState = LoadState.LoadAndActive;
            loadData.areaType = GameAreaType.FT_T1;
            loadData.mapType = MapAreaType.TM_Fighting;
            loadData.taskSignType = TaskSignType.FinishM;
        }
        // Completion is only reached when k16002's load data exists; otherwise only a log line is
        // written.
        loadData = DataManager.I.currData.GetTaskNPCLoadData("k16002");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadData.missionId = GetNextMainMissionId();
            loadData.loadState = LoadState.LoadAndActive;            
            loadData.areaType = GameAreaType.FT_T1_H4_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
            loadData.taskSignType = TaskSignType.ContinueM;

            //设置任务节点
            SetState(Mission.State.Completed);
        }else   
        Debug.Log("NPC不存在！！！");
        // k16105 is looked up with GetNPCLoadData rather than GetTaskNPCLoadData, and only its
        // load state and area are changed.
        loadData = DataManager.I.currData.GetNPCLoadData("k16105");
        if (loadData != null)
        {
            loadData.loadState = LoadState.LoadAndInactive;
            loadData.areaType = GameAreaType.FT_T1_H4_L1;
            loadData.mapType = MapAreaType.TM_Fighting;    
        }
        
        Procedure04();
    }

    
    /// <summary>
    /// The exit path is fixed per column. From 123 it steps left 1 and up 3. From 122 it goes
    /// straight up 2. Both then continue right 10, and any other column again gives an empty node.
    /// </summary>
    void Procedure04()
    {
        m_DeputyChara.RemoveTaskSign();
        node = new MoveCtrlNode();
        if (player.tX == 123)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 3, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 10, 0.1f));
        }
        else if (player.tX == 122)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 10, 0.1f));
        }
        m_DeputyChara.StartMove(node, ()=> {
            node = null;
            GameUIControl.Instance.AllowControl();
            m_DeputyChara.gameObject.SetActive(false);
        });
    }
}

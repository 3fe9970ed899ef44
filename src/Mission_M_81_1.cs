/*
 * Runs the scene with k16002 (m_GoldGirl), where a yes/no choice decides whether she leads the
 * player on or stays with a task sign. m_StartStep, read once from GetCurentStep, picks the route.
 * Values below 1 mean a first visit, with the exclamation mark and the approach walk. Any other
 * value jumps straight to the dialog and uses fixed moves. disX and disY are computed in
 * Procedure01 and reused by Procedure04C and Procedure04CF, so those offsets only hold on the
 * first-visit route. Control locked in HandleParam is returned in Procedure06 or Procedure07.
 */
using UnityEngine;

/// <summary>
/// 第二层前段战斗任务、跟舞女对话接任务
/// </summary>
public class Mission_M_81_1 : Mission
{
    PlayerControl player;
    NPCBase m_GoldGirl;   //金牌舞女

    MoveCtrlNode node;
    MoveCtrlNode nodePlayer; //主角
    /// <summary>
    /// These are offsets between the dancer and the player. They are set only in Procedure01's
    /// second branch and are later replayed in the opposite directions.
    /// </summary>
    int disX,disY;
    NPCBase m_GGoldGirl;

    /// <summary>
    /// This is the mission step at entry; values below 1 select the first-visit route through
    /// Procedure00 and Procedure01.
    /// </summary>
    int m_StartStep;

    public override void HandleParam(MissionParam mp)
    {
        m_StartStep = GetCurentStep();

        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { m_GoldGirl = npc; m_GoldGirl.gameObject.SetActive(true); }, "k16002", ()=>{
            if (m_StartStep < 1) 
                Procedure00();
            else
                Procedure02();
        });
        m_GoldGirl.RemoveTaskSign();
        base.HandleParam(mp);
    }

    void Procedure00()
    {
        // k16105 is fetched from the live role list and hidden for the scene; its saved load state
        // is set inactive later, in Procedure06 or Procedure07.
        m_GGoldGirl= RoleManager.Instance.GetNPCByNameKey("k16105");
        m_GGoldGirl.gameObject.SetActive(false);
        MapManager.Instance.GetExcalmatoryMark().Play(m_GoldGirl, Procedure01);
    }

    

    void Procedure01()
    {
        node = new MoveCtrlNode();
        // When the player shares her column, no walk is added. Otherwise, when player.tY is below
        // hers, she walks up disY and right disX, stopping one tile short of the player's column.
        // Example: dancer tX 150 and player tX 158 give disX 7.
        if (player.tX == m_GoldGirl.tX)
        {

        }
        else if (player.tY < m_GoldGirl.tY)
        {
            disX = player.tX - m_GoldGirl.tX - 1;
            disY = player.tY - m_GoldGirl.tY;
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, disY, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, disX, 0.1f));            
        }
        // On a shared row, a zero-length move toward the player's side is added.
        if(player.tY == m_GoldGirl.tY)
        {
            if (player.tX > m_GoldGirl.tX)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 0, 0.1f));
            }
            else
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0, 0.1f));
            }
        }
        m_GoldGirl.StartMove(node, Procedure02);
    }

    void Procedure02()
    {
        m_GoldGirl.TowardToRole(player);
        player.TowardToRole(m_GoldGirl);
        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure03);
    }

    void Procedure03()
    {
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;
            loadData.missionId = GetNextMainMissionId();
            loadData.loadState = LoadState.LoadAndInactive;
            loadData.areaType = GameAreaType.FT_T1;
            loadData.mapType = MapAreaType.TM_Fighting;
            loadData.taskSignType = TaskSignType.FinishM;
        }
        // The confirmation text comes from localization key k21637. Confirming leads to the
        // success dialog and Procedure04C; declining leads to the undone dialog and Procedure04CF.
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k21637"), () => {
            Procedure04(true);
        },()=> {
            Procedure04(false);
        });
        
        
    }
    
    void Procedure04(bool isTake)
    {
        if (isTake)
        {
            UIDialogMenu.Instance.Open(successDialogId, Procedure04C);
        }
        else
        {
            UIDialogMenu.Instance.Open(undoneDialogId, Procedure04CF);
        }
    }
    //参加战斗
    void Procedure04C()
    {
        if (m_StartStep < 1)
        {
            node = new MoveCtrlNode();
            // When the player shares her column, or her row at tY 185, a fixed up 2 and left turn
            // is used. Otherwise both retrace the approach: she walks left disX and the player
            // walks left disX+1, so both end in her starting column. Example: a start at 150 and a
            // player at 158 give disX 7, so she goes 157 to 150 and the player goes 158 to 150.
            if (player.tX == m_GoldGirl.tX)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.up,2, 0.1f));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0, 0.1f));
                
            }
            else if (player.tY == m_GoldGirl.tY && player.tY == 185)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2, 0.1f));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0, 0.1f));
            }
            else
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, disX, 0.1f));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, disY-2, 0.1f));

                nodePlayer = new MoveCtrlNode();
                nodePlayer.moveDatas.Add(new MoveCtrlData(RoleDir.left, disX+1, 0.1f));
                nodePlayer.moveDatas.Add(new MoveCtrlData(RoleDir.down, disY-2, 0.1f));
            }
            m_GoldGirl.StartMove(node, Procedure05);
            player.StartMove(nodePlayer, null);
        }
        else
        {
            // A revisit has no stored offsets, so a fixed up 2 and left turn is used.
            node = new MoveCtrlNode();            
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0, 0.1f));
            m_GoldGirl.StartMove(node, Procedure05);
            node = null;
        }
            
        
    }

    void Procedure04CF()
    {
        if (m_StartStep < 1)
        {
            // Only the first visit moves her. A shared column just adds a zero-length down move. A
            // player.tY under 183 reverses the approach by disX and disY. A shared row with
            // player.tX of 159 or more adds a zero-length down move. A revisit goes to Procedure07
            // directly.
            node = new MoveCtrlNode();

            if (player.tX == m_GoldGirl.tX)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 0, 0.1f));
            }
            else if (player.tY < 183)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, disX, 0.1f));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, disY, 0.1f));
            }

            if (player.tY == m_GoldGirl.tY && player.tX >= 159)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 0, 0.1f));
            }

            m_GoldGirl.StartMove(node, Procedure07);

            node = null;

        }
        else
            Procedure07();
        
    }

    void Procedure05()
    {
        // Records k16002 active in FT_T1_H4_L1 at the fixed tile (155,187), with
        // usePositionSettings set.
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k16002");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;
            loadData.missionId = GetNextMainMissionId();
            loadData.loadState = LoadState.LoadAndActive;
            loadData.areaType = GameAreaType.FT_T1_H4_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
            loadData.usePositionSettings = true;
            loadData.x = 155;
            loadData.y = 187;
        }

        node = new MoveCtrlNode();        
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 0, 0.1f));
        m_GoldGirl.StartMove(node, Procedure06);
        
        // Both nodes are cleared once they have been handed to StartMove.
        node = null;
        nodePlayer = null;
    }

    

    /// <summary>
    /// Stages k10004, k16016 and k16003 in FT_T1_H3_L1 for the contest. Completion and the return
    /// of control happen only when k16003's data exists.
    /// </summary>
    void Procedure06()
    {
        m_GoldGirl.SetDirection(RoleDir.down);
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k16003");
        NPCLoadData loadMember = DataManager.I.currData.GetTaskNPCLoadData("k16016");
        NPCLoadData loadRival = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        if (loadRival != null)
        {
            loadRival.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadRival.missionId = GetNextMainMissionId();

            loadRival.loadState = LoadState.LoadAndInactive;
            loadRival.areaType = GameAreaType.FT_T1_H3_L1;
            loadRival.mapType = MapAreaType.TM_Fighting;
        }
        if (loadMember != null)
        {
            loadMember.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadMember.missionId = GetNextMainMissionId();

            loadMember.loadState = LoadState.LoadAndActive;
            loadMember.areaType = GameAreaType.FT_T1_H3_L1;
            loadMember.mapType = MapAreaType.TM_Fighting;
        }
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.BattleAndSendMissionParam;

            loadData.missionId = GetNextMainMissionId();

            loadData.loadState = LoadState.LoadAndActive;
            loadData.areaType = GameAreaType.FT_T1_H3_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
            loadData.taskSignType = TaskSignType.ContinueM;

            //设置任务节点
            SetState(Mission.State.Completed);
            GameUIControl.Instance.AllowControl();          

            
        }
        // k16105's load data is set inactive whether or not k16003's data exists.
        loadData = DataManager.I.currData.GetNPCLoadData("k16105");
        loadData.loadState = LoadState.LoadAndInactive;
    }

    /// <summary>
    /// After a refusal the facing and sign depend on m_StartStep: a first visit shows ContinueM, a
    /// revisit FinishM.
    /// </summary>
    void Procedure07()
    {
        if (m_StartStep < 1)
        {
            m_GoldGirl.SetDirection(RoleDir.down);
            m_GoldGirl.AddTaskSign(TaskSignType.ContinueM);
        }
        else
        {
            m_GoldGirl.SetDirection(RoleDir.right);
            m_GoldGirl.AddTaskSign(TaskSignType.FinishM);
        }
            
        // As in Procedure06, k16105 is stored inactive; here control is returned on both routes.
        NPCLoadData loadData = DataManager.I.currData.GetNPCLoadData("k16105");
        loadData.loadState = LoadState.LoadAndInactive;
        GameUIControl.Instance.AllowControl();

    }
}

/*
 * Plays a lead-in in FT_T1_H3_L1. The player walks to k16003 (m_LegionElite) and holds two dialogs
 * with it and k16016 (m_LegionMember). k10004 (m_Rival) then walks in, and a third dialog starts a
 * story battle whose first callback sends the elite and member away. The three NPCs are found by
 * nested FindNPCInCurrArea calls, so Procedure00 runs only after all three are stored.
 * pickUpDialogIds must hold at least three entries, used in order. Control locked in HandleParam
 * is returned in the member's exit callback in Procedure08.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 第二层前段战斗任务 精英对话 战Rival
/// </summary>
public class Mission_M_83_1 : Mission
{
    NPCBase m_LegionElite;   //军团精英
    NPCBase m_LegionMember;  //军团成员
    NPCBase m_Rival;         //对局者

    PlayerControl player;
    MoveCtrlNode node;

    public override void HandleParam(MissionParam mp)
    {
        Debug.Log(2171);
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npce)=> { m_LegionElite = npce; }, "k16003", () => {

            FindNPCInCurrArea((npcm) => { m_LegionMember = npcm; }, "k16016", () => {

                FindNPCInCurrArea((npcr) => { m_Rival = npcr; }, "k10004", Procedure00);
            });

        });
        base.HandleParam(mp);
    }

    void Procedure00()
    {
        // Hides the other fight-club NPCs first; if k10004 is among them, Procedure04 reactivates
        // it.
        HideNpcT();
        MoveCtrlNode node = new MoveCtrlNode();
        // The player stops 6 rows short of the elite and then lines up with its column. Example:
        // an elite at (150,190) and a player at (140,180) give up 4 and right 10.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, m_LegionElite.tY - player.tY-6, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, m_LegionElite.tX - player.tX, 0.1f));
        player.StartMove(node, Procedure01);
    }
    void HideNpc()
    {
        List<NPCCData> list = RoleManager.Instance.GetNPCCData(MapAreaType.TM_Fighting, GameAreaType.FT_T1_H3_L1);
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].nameKey.Equals("k16003") && !list[i].nameKey.Equals("k16016"))
            {
                Debug.Log("nameKey =" + list[i].nameKey);
                if (RoleManager.Instance.GetNPCByNameKey(list[i].nameKey) != null)
                {
                    RoleManager.Instance.GetNPCByNameKey(list[i].nameKey).gameObject.SetActive(false);
                }
                    
            }
        }
    }

    /// <summary>
    /// The save's FightClub.npcList decides what to hide. When it is empty, the six fixed keys are
    /// hidden; otherwise every listed NPC except k16003 and k16016 is hidden. Keys with no live NPC
    /// in RoleManager are skipped.
    /// </summary>
    void HideNpcT()
    {
        List<NPCLoadData> list = DataManager.I.currData.FightClub.npcList;
        if (list.Count == 0)
        {
            string[] keys = { "k16019", "k16020", "k16021", "k16022", "k16023", "k16024" };
            for (int i = 0; i < keys.Length; i++)
            {
              
                if (RoleManager.Instance.GetNPCByNameKey(keys[i]) != null)
                {
                    RoleManager.Instance.GetNPCByNameKey(keys[i]).gameObject.SetActive(false);
                }
            }


        }
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].key.Equals("k16003") && !list[i].key.Equals("k16016"))
                {
                   
                    if (RoleManager.Instance.GetNPCByNameKey(list[i].key) != null)
                    {
                        RoleManager.Instance.GetNPCByNameKey(list[i].key).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void Procedure01()
    {
        m_LegionElite.RemoveTaskSign();
        player.SetDirection(RoleDir.up);
        // The camera is moved to 3 rows off the elite before the first dialog opens.
        MapCameraControl.Instance.Come(m_LegionElite.tX, m_LegionElite.tY-3, Procedure02);
    }

    void Procedure02()
    {
        // Keeps k16003 active in FT_T1_H3_L1, set not to battle, and gives it the next main
        // mission id.
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k16003");
        if(loadData!=null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;
            loadData.missionId = GetNextMainMissionId();
            loadData.loadState = LoadState.LoadAndActive;
            loadData.areaType = GameAreaType.FT_T1_H3_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
        }

        m_LegionMember.SetDirection(RoleDir.right);
        m_LegionElite.SetDirection(RoleDir.left);
        UIDialogMenu.Instance.Open(pickUpDialogIds[0], Procedure03);
    }

    void Procedure03()
    {
        m_LegionElite.SetDirection(RoleDir.down);
        m_LegionMember.SetDirection(RoleDir.down);
        UIDialogMenu.Instance.Open(pickUpDialogIds[1], Procedure04);
    }

    void Procedure04()
    {
        // The rival is placed in the member's column, 10 rows off. It then walks player.tY minus
        // its own tY, which brings it to the player's row.
        m_Rival.SetRolePoint(m_LegionMember.tX, m_LegionMember.tY - 10);
        m_Rival.gameObject.SetActive(true);
        node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, player.tY - m_Rival.tY , 0.1f));
        m_Rival.RemoveTaskSign();
        m_Rival.StartMove(node,Procedure05);
    }

    void Procedure05()
    {
        UIDialogMenu.Instance.Open(pickUpDialogIds[2], Procedure06);
    }

    void Procedure06()
    {
        // One node is handed to both the rival and the player, so both walk the same 4 steps up;
        // the camera then recentres on the player before the fight.
        node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 4, 0.1f));
        m_Rival.StartMove(node, null);
        player.StartMove(node, ()=> {
            MapCameraControl.Instance.Come(player.tX, player.tY, ProcedureFight);
        });
    }
    void ProcedureFight()
    {
        // The load data is captured before the battle so the second callback can still set the
        // ContinueM sign if m_Rival is null by then.
        NPCLoadData ld = m_Rival.loadData;
        StartStroyBattle(Procedure07, () =>
        {
            if (m_Rival != null)
            {
                m_Rival.AddTaskSign(TaskSignType.ContinueM);
            }
            else
            {
                ld.taskSignType = TaskSignType.ContinueM;
            }

        });                
    }

    void Procedure07()
    {
        // k16105 is looked up in FT_T1_H4_L1 specifically and set active there, while k16002 is
        // stored inactive in the same area.
        NPCLoadData loadData = DataManager.I.currData.GetNPCLoadData("k16105", GameAreaType.FT_T1_H4_L1);
        if (loadData != null)
        {
            loadData.loadState = LoadState.LoadAndActive;
        }
        loadData = DataManager.I.currData.GetTaskNPCLoadData("k16002");
        if(loadData!=null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;
            loadData.loadState = LoadState.LoadAndInactive;
            loadData.areaType = GameAreaType.FT_T1_H4_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
        }

        Procedure08();
    }

    void Procedure08()
    {
        // Accepted is set only when k10004's data exists, and it is replaced by Completed at the
        // end of this method.
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadData.missionId = GetNextMainMissionId();

            loadData.areaType = GameAreaType.FT_T1_H3_L1;
            loadData.mapType = MapAreaType.TM_Fighting;

            //设置任务节点
            SetState(Mission.State.Accepted);
        }        
        MoveCtrlNode eliteMove = new MoveCtrlNode();
        MoveCtrlNode memberMove = new MoveCtrlNode();
        eliteMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        eliteMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 7, 0.1f));

        memberMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1, 0.1f));
        memberMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 7, 0.1f));

        // The elite and member each step 1 tile aside and 7 down. The member's callback hides
        // both, turns the rival and player to face each other, opens the rival's dialog with no
        // callback and returns control.
        m_LegionElite.StartMove(eliteMove, () => {
            m_LegionElite.gameObject.SetActive(false);
        });

        m_LegionMember.StartMove(memberMove, ()=> {
            m_LegionElite.gameObject.SetActive(false);
            m_LegionMember.gameObject.SetActive(false);

            m_Rival.SetDirection(RoleDir.right);
            player.SetDirection(RoleDir.left);

            UIDialogMenu.Instance.Open(m_Rival, (System.Action<bool>)null);
            GameUIControl.Instance.AllowControl();
            
        });


        // These updates run right after both walks are started, not after they finish. The member
        // keeps a battle state, while the elite is set not to battle.
        loadData = DataManager.I.currData.GetTaskNPCLoadData("k16003");
        NPCLoadData loadMember = DataManager.I.currData.GetTaskNPCLoadData("k16016");
        if (loadData != null)
        {
            loadData.battleState = NPCBattleState.DoNotBattle;

            loadData.loadState = LoadState.LoadAndInactive;
            loadData.areaType = GameAreaType.FT_T1_H3_L1;
            loadData.mapType = MapAreaType.TM_Fighting;
        }
        if (loadMember != null)
        {
            loadMember.battleState = NPCBattleState.BattleAndSendMissionParam;
            loadMember.loadState = LoadState.LoadAndInactive;
            loadMember.areaType = GameAreaType.FT_T1_H3_L1;
            loadMember.mapType = MapAreaType.TM_Fighting;
        }
        
        SetState(Mission.State.Completed);
    }
}

/*
 * Handles talking to the rival: input is locked, the rival faces the player and the pickup dialog
 * plays. When the dialog closes, the rival gets the next main mission id, the mission completes,
 * control returns and the rival's own dialog opens. The static Upgrade_2_1_4 is separate from this
 * flow and changes only saved load data.
 */
using System.Collections.Generic;
using VelreVik;
using UnityEngine;

/// <summary>
/// 来自机械核心的信息
/// 转移Rival到吃的（从BS_F2atPool01转移到WO-F2-A1的（140,111））
/// </summary>
public class Mission_M_54_1 : Mission
{
    private NPCBase rival;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries the rival as its NPC.
        BattleMissionParam p = mp as BattleMissionParam;
        rival = p.npc;
        rival.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        rival.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // The mission id is reassigned before the state changes and before the rival's dialog
        // opens.
        rival.loadData.missionId = GetNextMainMissionId();
        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
        MonoSingleton<UIDialogMenu>.Instance.Open(rival, null);
    }




    /// <summary>
    /// Save upgrade step. It stops at the first record with hashId 2125 whatever its state. Only an
    /// Accepted record moves the k10004 entry to (144,111), and a missing entry is skipped. Only x
    /// and y are written, so usePositionSettings keeps its stored value.
    /// </summary>
    public static void Upgrade_2_1_4()
    {
        /// 如果有此任务记录，且已接任务
        /// 转移Rival到新位置
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, count = missions.Count; i < count; i++)
        {
            MissionData ms = missions[i];
            if (ms.hashId == 2125)
            {
                if (ms.state == Mission.State.Accepted)
                {
                    NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10004");
                    if (ld != null)
                    {
                        ld.x = 144;
                        ld.y = 111;
                    }
                }
                break;
            }
        }
    }

}

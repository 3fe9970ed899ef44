/// <summary>
/// 大家的帮助
/// 从Halen转移到Z-T2（Dr. Disciple）
/// </summary>
using System.Collections.Generic;
using VelreVik;
using UnityEngine;

/// <summary>
/// Handles talking to the doctor NPC: it turns to the player and the pickup dialog plays. The next
/// mission is then handed to the k10043 entry in WI_T2.
/// </summary>
public class Mission_M_65_1 : Mission
{
    private NPCBase halenDoctor;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries the NPC being talked to.
        BattleMissionParam p = mp as BattleMissionParam;
        halenDoctor = p.npc;
        halenDoctor.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        halenDoctor.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // The NPC talked to stops battling. The k10043 entry is moved to WI_T2, loaded and active,
        // and given the next main mission id, BattleAndSendMissionParam and a FinishM sign.
        halenDoctor.loadData.battleState = NPCBattleState.DoNotBattle;
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10043");
        ld.areaType = GameAreaType.WI_T2;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }


    /// <summary>
    /// Save upgrade step. It stops at the first record with hashId 2144. Only an Accepted record
    /// queues mission 1065 as PickUped and then applies UnifiedChange.To_V_2_3_C2.
    /// </summary>
    public static void Upgrade_2_3_2()
    {
        /// 如果有此任务记录，且已取得任务
        /// 在Kaer家染染任务能发出可接主线信号
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, count = missions.Count; i < count; i++)
        {
            MissionData ms = missions[i];
            if (ms.hashId == 2144)
            {
                if (ms.state == Mission.State.Accepted)
                {
                    {
                        IdPairState idPair = new IdPairState
                        {
                            id = 1065,
                            toState = Mission.State.PickUped,
                        };
                        MonoSingleton<MissionManager>.Instance.AddCacheState(idPair);
                    }
                    UnifiedChange.To_V_2_3_C2();
                }
                break;
            }
        }
    }
}

using System.Collections.Generic;
using VelreVik;
using UnityEngine;

/// <summary>
/// 找吃的//赔偿//紧追不舍的距离
/// 转移NPC
/// Dev里的Rival（Pool01）
/// （从BS-F2atPool01无限刷新）
/// （从WO-F2-A1的(140,111)向右一格刷新）
/// 转移到BS_F2atPool01（134,116）
/// </summary>
public class Mission_M_53_2 : Mission
{
    private NPCBase rival;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam p = mp as BattleMissionParam;
        rival = p.npc;

        Procedure01();
    }
    private void Procedure01()
    {
        rival.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // Pins the rival's saved position and facing to where it stands now. usePositionSettings
        // makes the saved x, y and dir apply on later loads.
        NPCLoadData ld = rival.loadData;
        ld.x = rival.tX;
        ld.y = rival.tY;
        ld.dir = RoleDir.right;
        ld.usePositionSettings = true;
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.missionId = GetNextMainMissionId();
        rival.AddTaskSign(TaskSignType.AcceptM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }


    /// <summary>
    /// Only the first record with hash 2124 or 2002 is acted on. If 2124 is Completed or Finish,
    /// mission 2125 is queued as PickUped and To_V_2_1_C2 is applied. If 2124 has any other
    /// state, the scan goes on. If 2002 is Accepted, the player is sent home and To_V_2_1_C1 is
    /// applied.
    /// </summary>
    public static void Upgrade_2_1_0()
    {
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, count = missions.Count; i < count; i++)
        {
            MissionData ms = missions[i];
            if (ms.hashId == 2124)
            {
                if (ms.state == Mission.State.Completed || ms.state == Mission.State.Finish)
                {
                    {
                        IdPairState idPair = new IdPairState
                        {
                            id = 2125,
                            toState = Mission.State.PickUped,
                        };
                        // The change is queued through the manager's cache, not written to the
                        // record.
                        MonoSingleton<MissionManager>.Instance.AddCacheState(idPair);
                    }
                    UnifiedChange.To_V_2_1_C2();
                    break;
                }
            }
            else if (ms.hashId == 2002 && ms.state == Mission.State.Accepted)
            {
                MapManager.LetPlayerGoHome(DataManager.I.currData);
                UnifiedChange.To_V_2_1_C1();
                break;
            }
        }
    }
}

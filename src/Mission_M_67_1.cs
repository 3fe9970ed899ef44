/// <summary>
/// 超脱常识的事实
/// 将Alimu从Halen转移到土肥圆家
/// </summary>
using VelreVik;
using UnityEngine;

/// <summary>
/// Handles talking to the NPC stored as alimu: it turns to the player and the pickup dialog plays.
/// The next mission is then passed on through a map object instead of an NPC load entry.
/// </summary>
public class Mission_M_67_1 : Mission
{
    private NPCBase alimu;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam p = mp as BattleMissionParam;
        alimu = p.npc;
        alimu.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        alimu.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        alimu.loadData.battleState = NPCBattleState.DoNotBattle;

        // Passes the TM_Soil map, the SO_F1_A1 area and the next main mission id to
        // MapManager.ActiveTaskMutObj.
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Soil, GameAreaType.SO_F1_A1, GetNextMainMissionId());

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

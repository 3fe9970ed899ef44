/// <summary>
/// 人偶手办失而复得
/// 从Manlin，转移到吧台HXZL
/// </summary>
using VelreVik;
using UnityEngine;

public class Mission_M_51_1 : Mission
{
    private NPCBase kim;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries the NPC being talked to; the
        // as-cast gives null for any other type.
        BattleMissionParam p = mp as BattleMissionParam;
        kim = p.npc;
        kim.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        kim.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // The NPC talked to stops battling, and the k10060 entry takes over as the holder of the
        // next mission. That entry is placed in MA_T1_H5_L1, loaded and active, set to
        // BattleAndSendMissionParam and marked with a FinishM sign.
        kim.loadData.battleState = NPCBattleState.DoNotBattle;
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10060");
        ld.areaType = GameAreaType.MA_T1_H5_L1;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

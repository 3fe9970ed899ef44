/// <summary>
/// 被人忘记的Cyprus
/// 转移Manlin（到HD2L1）
/// </summary>
using VelreVik;
using UnityEngine;

public class Mission_M_52_1 : Mission
{
    private NPCBase manlin;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries the NPC being talked to.
        BattleMissionParam p = mp as BattleMissionParam;
        manlin = p.npc;

        Procedure01();
    }
    private void Procedure01()
    {
        manlin.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // The k10059 entry is moved to MA_T1_H2_L1, loaded and active, and given the next main
        // mission id with BattleAndSendMissionParam and a FinishM sign, so it becomes the holder
        // of the next mission.
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10059");
        ld.areaType = GameAreaType.MA_T1_H2_L1;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

        // The NPC that started this mission is switched to DoNotBattle, which hands the mission
        // trigger over to the k10059 entry set just above.
        manlin.loadData.battleState = NPCBattleState.DoNotBattle;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

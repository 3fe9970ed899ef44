/// <summary>
/// 隔离病区
/// 将宇宙发信器转移到宇宙
/// </summary>
using VelreVik;
using UnityEngine;

/// <summary>
/// Handles talking to the NPC stored as mark. Once the dialog ends, three load entries are moved
/// into SO_F1_A1 and the next mission is handed to k10074.
/// </summary>
public class Mission_M_66_1 : Mission
{
    private NPCBase mark;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam p = mp as BattleMissionParam;
        mark = p.npc;
        mark.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        mark.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {

        // The NPC talked to stops battling, so the mission trigger moves to the k10074 entry
        // below.
        mark.loadData.battleState = NPCBattleState.DoNotBattle;

        /// 转移宇宙发信器
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10074");
        // k10074 becomes the holder of the next main mission in SO_F1_A1, with
        // BattleAndSendMissionParam and a FinishM sign.
        ld.areaType = GameAreaType.SO_F1_A1;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

        /// 从土肥圆家消除宇宙发信器，
        NPCLoadData ld2 = DataManager.I.currData.GetTaskNPCLoadData("k10007");
        // k10007 is placed in the same area but loaded inactive, so its object exists there but is
        // not shown.
        ld2.areaType = GameAreaType.SO_F1_A1;
        ld2.loadState = LoadState.LoadAndInactive;
        ld2.battleState = NPCBattleState.DoNotBattle;
        /// 转移土肥圆在正常的位置
        NPCLoadData ld3 = DataManager.I.currData.GetTaskNPCLoadData("k10075");
        // k10075 is the active, non-battling entry in SO_F1_A1.
        ld3.areaType = GameAreaType.SO_F1_A1;
        ld3.loadState = LoadState.LoadAndActive;
        ld3.battleState = NPCBattleState.DoNotBattle;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

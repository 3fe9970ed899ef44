/// <summary>
/// 被人忘记的Cyprus
/// 转移Kim（到MA-T1）
/// </summary>
using System.Collections.Generic;
using VelreVik;
using UnityEngine;

public class Mission_M_52_2 : Mission
{
    private NPCBase kim;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries Kim as its NPC; Kim's task sign
        // is removed while the scene runs.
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
        // The load data is captured before the battle so the second callback can still record the
        // FinishM sign when the kim object no longer compares as non-null.
        NPCLoadData kimData = kim.loadData;
        StartStroyBattle(Procedure03, () => {
            // Unity's overloaded != also treats a destroyed object as null. In that case the sign
            // is written to the captured load data rather than to a live object.
            if (kim != null)
            {
                kim.AddTaskSign(TaskSignType.FinishM);
            }
            else
            {
                kimData.taskSignType = TaskSignType.FinishM;
            }
        });

    }
    private void Procedure03()
    {
        // 转移Kim
        NPCLoadData newKimData = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        // The k10004 entry becomes Kim's new position in MA_T1 and is given the next main mission
        // id, BattleAndSendMissionParam and an AcceptM sign. The old Kim entry below stops
        // battling and loading.
        newKimData.areaType = GameAreaType.MA_T1;
        newKimData.loadState = LoadState.LoadAndActive;
        newKimData.missionId = GetNextMainMissionId();
        newKimData.battleState = NPCBattleState.BattleAndSendMissionParam;
        newKimData.taskSignType = TaskSignType.AcceptM;

        kim.loadData.battleState = NPCBattleState.DoNotBattle;
        kim.loadData.loadState = LoadState.DoNotLoad;

        // The entry edits after this line still run in the same call, right after the state change
        // and the return of control.
        SetState(Mission.State.Completed);

        GameUIControl.Instance.AllowControl();

        // 转移Manlin
        NPCLoadData manlinH1Data = DataManager.I.currData.GetTaskNPCLoadData("k10057");
        // Each entry in this group is moved to a fixed area, loaded and active, and set to
        // DoNotBattle. The exceptions are Kaer and Karen below.
        manlinH1Data.areaType = GameAreaType.MA_T1_H1_L1;
        manlinH1Data.loadState = LoadState.LoadAndActive;
        manlinH1Data.battleState = NPCBattleState.DoNotBattle;

        // 转移HXZL上的Kim
        NPCLoadData barKimData = DataManager.I.currData.GetTaskNPCLoadData("k10060");
        barKimData.areaType = GameAreaType.MA_T1_H5_L1;
        barKimData.loadState = LoadState.LoadAndActive;
        barKimData.battleState = NPCBattleState.DoNotBattle;

        // 转移到MA_T1地图的Darkelu
        NPCLoadData darkeluData = DataManager.I.currData.GetTaskNPCLoadData("k10056");
        darkeluData.areaType = GameAreaType.MA_T1;
        darkeluData.loadState = LoadState.LoadAndActive;
        darkeluData.battleState = NPCBattleState.DoNotBattle;

        // 转移Manlin
        NPCLoadData manlinH2Data = DataManager.I.currData.GetTaskNPCLoadData("k10059");
        // The same k10059 key is moved to MA_T1_H2_L1 here as in Mission_M_52_1, but this time it
        // is set to DoNotBattle.
        manlinH2Data.areaType = GameAreaType.MA_T1_H2_L1;
        manlinH2Data.loadState = LoadState.LoadAndActive;
        manlinH2Data.battleState = NPCBattleState.DoNotBattle;

        // 转移Kaer
        NPCLoadData kaerData = DataManager.I.currData.GetTaskNPCLoadData("k10061");
        kaerData.areaType = GameAreaType.MA_T1;
        kaerData.loadState = LoadState.LoadAndActive;
        // Kaer is the only entry here that gets a fixed mission id instead of
        // GetNextMainMissionId, and it is paired with BattleAndSendMissionParam.
        kaerData.missionId = 30097;
        kaerData.battleState = NPCBattleState.BattleAndSendMissionParam;

        // 转移Karen
        NPCLoadData karenData = DataManager.I.currData.GetTaskNPCLoadData("k10062");
        // Karen's entry only gets an area and a load state; her battle state and mission id keep
        // their previous values.
        karenData.areaType = GameAreaType.MA_T1;
        karenData.loadState = LoadState.LoadAndActive;
        /// 删除MA_T1的领地
        MapManager.Instance.AbolishTriggerObj();
    }


    /// <summary>
    /// Save upgrade step. It acts on the first mission record with hashId 2122 and stops scanning
    /// there, whatever that record's state. Only a state at or after Completed, in the enum's
    /// order, clears the k10080 entry in WO_F2_A1. With no such record nothing changes.
    /// </summary>
    public static void Upgrade_2_4_6()
    {
        /// 如果有此任务记录，且取得完成
        /// 转移Rival到食物大热里
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, count = missions.Count; i < count; i++)
        {
            MissionData ms = missions[i];
            if (ms.hashId == 2122)
            {
                if (ms.state >= Mission.State.Completed)
                {
                    NPCLoadData ld = DataManager.I.currData.GetNPCLoadData("k10080", GameAreaType.WO_F2_A1);
                    // GetNPCLoadData can return null here, and a missing entry is skipped. When
                    // the entry exists, it is left with mission id -1, no sign, no battle and no
                    // loading.
                    if (ld != null)
                    {
                        ld.missionId = -1;
                        ld.taskSignType = TaskSignType.None;
                        ld.battleState = NPCBattleState.DoNotBattle;
                        ld.loadState = LoadState.DoNotLoad;
                    }
                }
                break;
            }
        }
    }
}

/*
 * After a dialog, the NPC from the mission parameter stops battling. The saved NPC with key k14015
 * is loaded active in TH_T1 with the next main mission and an accept sign. Upgrade_2_5_0 is static
 * and works separately on the saved mission list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission_M_62_1 : Mission
{
    NPCBase bote;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        bote = ((BattleMissionParam)mp).npc;
        bote.RemoveTaskSign();

        Procedure01();
    }

    void Procedure01()
    {
        bote.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, 
            Procedure02
        );
    }

    void Procedure02()
    {
        bote.loadData.battleState = NPCBattleState.DoNotBattle;

        NPCLoadData npcdata = DataManager.I.currData.GetTaskNPCLoadData("k14015"); //佩蕾希波特
        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.areaType = GameAreaType.TH_T1;
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        npcdata.taskSignType = TaskSignType.AcceptM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

    public static void Upgrade_2_5_0()
    {
        List<MissionData> list = DataManager.I.currData.missions;
        // The count is read once before the loop, which stops at the first entry with hashId 1062,
        // so with no such entry nothing is queued.
        for (int i = 0, count = list.Count; i < count; i++)
        {
            MissionData md = list[i];
            if (md.hashId == 1062)
            {
                // This relies on the order of the state enum, so any state at or after Completed
                // queues the unlock of id 3031.
                if (md.state >= Mission.State.Completed)
                {
                    IdPairState idstate = new IdPairState();
                    idstate.id = 3031;
                    idstate.toState = State.UnLocked;

                    MonoSingleton<MissionManager>.Instance.AddCacheState(idstate);
                }

                break;
            }
        }
    }
}

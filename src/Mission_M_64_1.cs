/*
 * After a dialog, the NPC from the mission parameter is set not to battle, and
 * UnifiedChange.To_V_2_3_C2 runs before the mission completes. The two static Upgrade methods scan
 * the saved mission list and call UnifiedChange methods for entries whose state is Completed or
 * later.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission_M_64_1 : Mission
{
    NPCBase lani;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        lani = ((BattleMissionParam)mp).npc;
        lani.RemoveTaskSign();
        
        Procedure01();
    }

    void Procedure01()
    {
        lani.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }


    void Procedure02()
    {

        lani.loadData.battleState = NPCBattleState.DoNotBattle;

        UnifiedChange.To_V_2_3_C2();

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }


    public static void Upgrade_2_3_0()
    {
        List<MissionData> list = DataManager.I.currData.missions;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            MissionData md = list[i];
            if (md.hashId == 2143)
            {
                if (md.state >= Mission.State.Completed)
                {
                    UnifiedChange.To_V_2_3_C1();
                }
                // The loop ends at the first entry with hashId 2143, whether or not the call above
                // ran.
                break;
            }
        }
    }

    public static void Upgrade_2_3_3()
    {
        List<MissionData> list = DataManager.I.currData.missions;
        // This loop has no break, so every entry is checked, and each of the three ids triggers
        // its own call once for every matching entry at or past Completed.
        for (int i = 0, count = list.Count; i < count; i++)
        {
            MissionData md = list[i];
            if (md.hashId == 2143)
            {
                if (md.state >= Mission.State.Completed)
                {
                    UnifiedChange.To_V_2_3_C1();
                }

            }
            else if (md.hashId == 2122)
            {
                if (md.state >= Mission.State.Completed)
                {
                    UnifiedChange.FixNPCLoadState_2122();
                }
            }
            else if (md.hashId == 2126)
            {
                if (md.state >= Mission.State.Completed)
                {
                    UnifiedChange.FixNPCLoadState_2126();
                }
            }
        }
    }
}

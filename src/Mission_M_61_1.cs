/*
 * HandleParam hands off straight to the next main mission with a null param. FixBugs_2_7_0 repairs
 * a GameData's mission list. When 2138 is at or past Completed but 2139 is not, it resets 2138 to
 * Accepted and points 1061's targetIdInPanel at 2139.
 */
using System.Collections.Generic;

public class Mission_M_61_1 : Mission
{
    public Mission_M_61_1()
        : base()
    {
    }

    public override void HandleParam(MissionParam mp)
    {
        // The next mission's HandleParam gets null, so it must not read its param.
        MissionManager.Instance.GetMission(GetNextMainMissionId()).HandleParam(null);
    }

    // 修复任务数据的一些BUG
    public static void FixBugs_2_7_0(GameData gd)
    {
        List<MissionData> missions = gd.missions;
        bool done2138 = false;
        bool done2139 = false;

        int n = missions.Count;
        for (int i = 0; i < n; ++i)
        {
            MissionData m = missions[i];
            switch (m.hashId)
            {
                case 2138:
                    {
                        // The >= relies on enum order: any State declared at or after Completed
                        // counts as done.
                        if (m.state >= Mission.State.Completed)
                        {
                            done2138 = true;
                        }
                    }
                    break;
                case 2139:
                    {
                        if (m.state >= Mission.State.Completed)
                        {
                            done2139 = true;
                        }
                    }
                    break;
            }
        }
        // Example: 2138 Completed and 2139 Accepted runs the repair. If 2139 has no entry,
        // done2139 stays false and the repair also runs. If 2138 is missing, nothing changes.
        if (!done2139 && done2138)
        {
            // 修复任务状态
            for (int i = 0; i < n; ++i)
            {
                MissionData m = missions[i];
                if (m.hashId == 2138)
                {
                    m.state = Mission.State.Accepted;
                    // The break stops at the first matching entry, so later duplicates with the
                    // same hashId are left as they are.
                    break;
                }
            }
            for (int i = 0; i < n; ++i)
            {
                MissionData m = missions[i];
                if (m.hashId == 1061)
                {
                    m.targetIdInPanel = 2139;
                    break;
                }
            }
        }
    }
}

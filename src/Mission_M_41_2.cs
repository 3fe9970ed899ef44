using UnityEngine;

public class Mission_M_41_2 : BattleMission
{
    public Mission_M_41_2()
    { 
    
    }


    public override void FinishCount()
    {
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10053");
        NPCLoadData g;
        if (npc!=null)
        {
            npc.AddTaskSign(TaskSignType.FinishM);
            g = npc.loadData;
        }
        else
        {
            g = DataManager.I.currData.GetTaskNPCLoadData("k10053");
            g.taskSignType = TaskSignType.FinishM;
        }
        
        // Runs on both paths, so a missing spawned NPC still gets the next mission id in its
        // stored data.
        g.missionId = GetNextMainMissionId();
        
    }
}

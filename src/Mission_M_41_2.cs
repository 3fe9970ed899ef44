/*
 * When the battle count finishes, NPC "k10053" gets a FinishM sign and is pointed at the next main
 * mission.
 */
using UnityEngine;

public class Mission_M_41_2 : BattleMission
{
    public Mission_M_41_2()
    { 
    
    }


    public override void FinishCount()
    {
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10053");
        NPCLoadData ld;
        // If the NPC isn't spawned, its stored load data takes the sign instead.
        if (npc!=null)
        {
            npc.AddTaskSign(TaskSignType.FinishM);
            ld = npc.loadData;
        }
        else
        {
            ld = DataManager.I.currData.GetTaskNPCLoadData("k10053");
            ld.taskSignType = TaskSignType.FinishM;
        }
        
        ld.missionId = GetNextMainMissionId();
        
    }
}

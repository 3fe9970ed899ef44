/*
 * Starts a story battle with the NPC from the mission parameter and then gives that NPC the next
 * main mission. It completes, removes the trigger object and opens the NPC's dialog.
 */
using UnityEngine;

public class Mission_M_63_2 : Mission
{
    NPCBase lani;

    public override void HandleParam(MissionParam mp)
    {
        GameUIControl.Instance.NotAllowControl();

        lani = ((BattleMissionParam)mp).npc;
        lani.RemoveTaskSign();

        Procedure01();
    }

    void Procedure01()
    {
        // The load data is captured before the battle so that the second callback can still write
        // the finish sign into it if the field is null by then.
        NPCLoadData ld = lani.loadData;
        StartStroyBattle(Procedure02, ()=> {
            if(lani != null)
            {
                lani.AddTaskSign(TaskSignType.FinishM);
            }
            else
            {
                ld.taskSignType = TaskSignType.FinishM;
            }
        });
    }

    void Procedure02()
    {
        lani.loadData.missionId = GetNextMainMissionId();

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
        MapManager.Instance.AbolishTriggerObj();

        MonoSingleton<UIDialogMenu>.Instance.Open(lani, null);
    }

}

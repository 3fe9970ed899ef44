/*
 * Removes the sign of the NPC from the mission parameter and plays a dialog facing the player. It
 * then sets that NPC not to battle and completes, without handing on any next mission.
 */
using UnityEngine;

public class Mission_M_60_2 : Mission
{
    NPCBase fisher;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        fisher = ((BattleMissionParam)mp).npc;
        fisher.RemoveTaskSign();

        Procedure01();
    }

    void Procedure01()
    {
        fisher.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, 
            Procedure02
        );
    }

    void Procedure02()
    {
        fisher.loadData.battleState = NPCBattleState.DoNotBattle;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

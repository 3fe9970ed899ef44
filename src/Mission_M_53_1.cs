/*
 * Runs a scripted chase after the player talks to the rival. Input is locked, the rival turns to
 * the player and the pickup dialog plays, and then a story battle starts. Both battle callbacks
 * lead to Procedure03, where the rival steps off and then leads a longer walk that the player
 * follows. The player's move callback ends the mission: both face left, the rival gets the next
 * main mission id, control returns and the rival's dialog opens.
 */
using VelreVik;
using UnityEngine;

/// <summary>
/// 紧追不舍的距离
/// 黄色Rival路边拦截（从（140，143）到（134，124））
/// </summary>
public class Mission_M_53_1 : Mission
{
    private NPCBase rival;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam p = mp as BattleMissionParam;
        rival = p.npc;
        rival.RemoveTaskSign();

        Procedure01();
    }
    private void Procedure01()
    {
        rival.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    private void Procedure02()
    {
        // Both callbacks reach Procedure03. The second one first locks input again, resets every
        // HP and PP value and shows the success dialog.
        StartStroyBattle(Procedure03, () =>
        {
            GameUIControl.Instance.NotAllowControl();
            DataManager.I.currData.ResetAllHpAndPP();
            MonoSingleton<UIDialogMenu>.Instance.Open(successDialogId, Procedure03);
        }, false);
    }
    private void Procedure03()
    {
        MoveCtrlNode rivalMove = new MoveCtrlNode();
        // The two branches differ only in the order of steps: both move the rival 3 tiles left and
        // 1 down. The branch depends on whether the player's row is below the rival's.
        if (player.tY < rival.tY)
        {
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));
        }
        else
        {
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 3));
        }
        rival.StartMove(rivalMove, Procedure04);
    }

    private void Procedure04()
    {
        // Disables the bicycle and run buttons and sets the player to idle before the scripted
        // walk.
        Panel_Control.Instance.ResetBicycleBtn(false);
        Panel_Control.Instance.ResetRunBtn(false);
        player.ChangePlayState(PlayState.idle);
        MoveCtrlNode rivalMove = new MoveCtrlNode();
        rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 6));
        rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 9));
        rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 3));
        // The rival's walk has no callback; the mission continues only when the player's route
        // ends.
        rival.StartMove(rivalMove);
        MoveCtrlNode playerMove = new MoveCtrlNode();
        // The player first closes in on the rival's row and then on the column just right of it,
        // using the rival's tile as read when the route is built. It then repeats the rival's
        // route with one step fewer down. Example: player at column 12 and row 10, rival at column
        // 8 and row 7 gives 3 down and 3 left, ending one column right and one row up from the
        // rival.
        playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, player.tY - rival.tY));
        playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, player.tX - rival.tX - 1));
        playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 6));
        playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 8));
        playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 3));
        player.StartMove(playerMove, Procedure05);
    }
    private void Procedure05()
    {
        rival.SetDirection(RoleDir.left);
        player.SetDirection(RoleDir.left);

        rival.loadData.missionId = GetNextMainMissionId();
        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
        // Opened after the mission id is reassigned and the state is set to Completed, so the
        // rival's dialog sees the updated load data.
        MonoSingleton<UIDialogMenu>.Instance.Open(rival, null);
    }
}

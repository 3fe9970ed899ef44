/*
 * Scripted meeting with the NPC found by key k10007. The player walks up 2 and an exclamation mark
 * plays. That NPC is then placed above the player, walks down to them, and talks before a story
 * battle. Both battle callbacks lead to Procedure07: the NPC walks 9 right, is hidden and set not
 * to load. Control then returns with the next main mission handed to k10074.
 */
using VelreVik;
using UnityEngine;

public class Mission_M_68_2 : Mission
{
    private NPCBase darkelu;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();


        // Procedure01 is the lookup's continuation, so darkelu is set before the scene uses it.
        FindNPCInCurrArea((npc) =>
         {
             darkelu = npc;
         }, "k10007", Procedure01, null);
    }
    private void Procedure01()
    {
        MoveCtrlNode playerMove = new MoveCtrlNode();
        playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2));
        player.StartMove(playerMove, Procedure03);

    }
    private void Procedure03()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(player, Procedure04);
    }
    private void Procedure04()
    {
        // Placed 6 rows above the player before being activated, then walks 5 down, ending one row
        // above the player. Example: player at row 20 gives start row 26 and end row 21.
        darkelu.SetRolePoint(player.tX, player.tY + 6);
        darkelu.gameObject.SetActive(true);
        MoveCtrlNode darkeluMove = new MoveCtrlNode();
        darkeluMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 5));
        darkelu.StartMove(darkeluMove, Procedure05);
    }
    private void Procedure05()
    {
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure06);
    }
    private void Procedure06()
    {
        // Both callbacks reach Procedure07. The second one first locks input again, resets every
        // HP and PP value and shows the success dialog.
        StartStroyBattle(Procedure07, () =>
        {
            GameUIControl.Instance.NotAllowControl();
            DataManager.I.currData.ResetAllHpAndPP();
            MonoSingleton<UIDialogMenu>.Instance.Open(successDialogId, Procedure07);
        }, false);
    }
    private void Procedure07()
    {
        MoveCtrlNode darkeluMove = new MoveCtrlNode();
        darkeluMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 9));
        darkelu.StartMove(darkeluMove, Procedure08);
    }
    private void Procedure08()
    {
        // Hides the object and sets its entry to DoNotLoad, so the departure is kept in load data
        // as well.
        darkelu.gameObject.SetActive(false);
        darkelu.loadData.loadState = LoadState.DoNotLoad;
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10074");
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;

        // The sign goes onto the live k10074 object, so that NPC must be in the current scene when
        // this runs.
        RoleManager.Instance.GetNPCByNameKey("k10074").AddTaskSign(TaskSignType.FinishM);
        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

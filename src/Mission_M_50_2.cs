/// <summary>
/// Kim的小手艺
/// 将Kim从某区域转移到Darkelu小店
/// </summary>
using VelreVik;
using UnityEngine;

/// <summary>
/// Scripted scene that starts in the current area. It looks up three NPCs by key in nested calls,
/// and each lookup's continuation starts the next. Procedure00 is the continuation of the last
/// lookup, so the scene begins only after that chain has run. From there each step starts the next
/// through the completion callback of its move, mark, dialog or battle.
/// </summary>
public class Mission_M_50_2 : Mission
{
    private NPCBase kim;
    private NPCBase darkelu, martha;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        // Input stays locked until the end of Procedure05, the only place in this class that calls
        // AllowControl.
        GameUIControl.Instance.NotAllowControl();
        /// 寻找Kim
        FindNPCInCurrArea((npc1) => {
            kim = npc1;
        }, "k10059", () => {
            /// 寻找Darkelu
            FindNPCInCurrArea((npc2) => {
                darkelu = npc2;
            }, "k10007", () => {
                /// 寻找martha
                FindNPCInCurrArea((npc3) => {
                    martha = npc3;
                }, "k10006", Procedure00, null);
            }, null);
        }, null);
    }

    private void Procedure00()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(player, Procedure01);
    }
    private void Procedure01()
    {
        MoveCtrlNode moveNode = new MoveCtrlNode();
        moveNode.moveDatas.Add(new MoveCtrlData(RoleDir.up, 4));
        // The left distance is read before walking, and walking up does not change tX, so the
        // player stops one column right of Kim. Example: player tX 12 and Kim tX 8 give 3 tiles
        // left, ending at column 9.
        moveNode.moveDatas.Add(new MoveCtrlData(RoleDir.left, player.tX - kim.tX - 1));
        player.StartMove(moveNode, Procedure02);
    }
    private void Procedure02()
    {
        player.SetDirection(RoleDir.up);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure03);
    }
    private void Procedure03()
    {
        StartStroyBattle(Procedure04);
    }
    private void Procedure04()
    {
        // Martha and Darkelu start walking together. Only Darkelu's callback carries the mission
        // on; Martha's callback only hides her.
        MoveCtrlNode marthaMove = new MoveCtrlNode();
        marthaMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1));
        marthaMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 6));
        martha.StartMove(marthaMove, Procedure04X);
        MoveCtrlNode darkeluMove = new MoveCtrlNode();
        darkeluMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 2));
        darkeluMove.moveDatas.Add(new MoveCtrlData(RoleDir.down, 6));
        darkelu.StartMove(darkeluMove, Procedure05);
    }
    private void Procedure04X()
    {
        martha.gameObject.SetActive(false);
    }
    private void Procedure05()
    {
        darkelu.gameObject.SetActive(false);

        // Both load entries are set to DoNotLoad, so their departure is kept in load data as well
        // as in the hidden scene objects.
        martha.loadData.loadState = LoadState.DoNotLoad;
        darkelu.loadData.loadState = LoadState.DoNotLoad;

        // Kim's load data now carries the next main mission id and shows the AcceptM sign, so the
        // following mission starts from Kim.
        kim.loadData.missionId = GetNextMainMissionId();
        kim.AddTaskSign(TaskSignType.AcceptM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }

}

/*
 * Locks input and plays the GetExcalmatoryMark effect on the player. Its callback walks the
 * player, and the move's end starts a story battle. Winning sets up NPC k10067 to battle and carry
 * the next main mission, marks it, completes this mission and unlocks input.
 */
using UnityEngine;
using DG.Tweening;

public class Mission_M_58_1 : Mission
{
    public Mission_M_58_1()
        : base()
    {
    }

    public override void HandleParam(MissionParam mp)
    {
        GameUIControl.Instance.NotAllowControl();
        MapManager.Instance.GetExcalmatoryMark().Play(PlayerControl.Instance, () =>
        {
            Move();
        });
    }
    MoveCtrlNode GetMoveData()
    {
        MoveCtrlNode node = new MoveCtrlNode() {
            moveDatas = {
                    new MoveCtrlData (RoleDir.right, 4, 0.1f),
                }
        };

        return node;
    }

    void Move()
    {
        // MoveEnd runs only after the whole move from GetMoveData finishes, so the battle never
        // starts mid-walk.
        PlayerControl.Instance.StartMove(GetMoveData(), MoveEnd);
    }

    void MoveEnd()
    {
        StartStroyBattle(Winner, Loser, true, -1, -1);
    }

    void Winner()
    {
        // 清除战斗数据
        Mission.storying = null;

        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10067");
        if (data != null)
        {
            // 击败后开启战斗
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId();
            data.taskSignType = TaskSignType.FinishM;

            // The load data is changed before this lookup, so those fields stay set even if the
            // live NPC is absent.
            NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10067");
            if (npc != null)
            {
                // 添加完成任务标记
                npc.SetTaskSign(TaskSignType.FinishM);
                SetState(Mission.State.Completed);

                // 可以控制主角
                GameUIControl.Instance.AllowControl();
                // Only this path completes the mission and calls AllowControl. If either lookup
                // fails, only the warning is logged.
                return;
            }
        }

        Debug.LogWarning("[Error] Not found task npc load data, key = k10067");
    }

    /// <summary>
    /// A loss only clears the story battle. The mission stays incomplete, and control is not
    /// restored here.
    /// </summary>
    void Loser()
    {
        // 清除战斗数据
        Mission.storying = null;
    }
}

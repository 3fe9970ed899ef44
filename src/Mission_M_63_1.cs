/*
 * After a dialog, the NPC from the mission parameter steps one tile sideways and faces down. Its
 * new tile and facing are saved so that it reloads there. The saved NPC with key k14023 then gets
 * the next main mission in TH_T1_H2_L1 with a finish sign.
 */
using UnityEngine;

public class Mission_M_63_1 : Mission
{
    NPCBase butler;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        butler = ((BattleMissionParam)mp).npc;
        butler.RemoveTaskSign();

        Procedure01();
    }

    void Procedure01()
    {
        butler.TowardToRole(player);
        
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, 
            Procedure02
        );
    }

    void Procedure02()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // The NPC steps away from the player: with the player at tX 4 and the NPC at tX 6 it moves
        // right to 7, and equal tX sends it left.
        if (player.tX < butler.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1, 0.1f));
        }
        else
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        }
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 0, 0.1f));
        butler.StartMove(node, Procedure03);
    }

    void Procedure03()
    {
        //安排NPC
        NPCLoadData npcdata = butler.loadData;
        // These values are read in the move's completion callback, so they hold the tile and
        // facing after the step and the downward turn.
        npcdata.x = butler.tX;
        npcdata.y = butler.tY;
        npcdata.dir = butler.roleDir;
        npcdata.usePositionSettings = true;
        npcdata.battleState = NPCBattleState.DoNotBattle;
        
        npcdata = DataManager.I.currData.GetTaskNPCLoadData("k14023"); //拉尼
        npcdata.loadState = LoadState.LoadAndActive;
        npcdata.areaType = GameAreaType.TH_T1_H2_L1;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        npcdata.taskSignType = TaskSignType.FinishM;

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

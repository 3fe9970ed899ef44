/*
 * Plays a dialog and then a story battle with the NPC from the mission parameter, and walks that
 * NPC five tiles sideways. It then hides the NPC, marks it not to load, and hands the next main
 * mission to the NPC with key k10015 with a finish sign. Control stays locked from HandleParam to
 * the end of Procedure03.
 */
using UnityEngine;

public class Mission_M_19_2 : Mission
{
    NPCBase hetty;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        hetty = ((BattleMissionParam)mp).npc;
        
        Procedure01();

        hetty.RemoveTaskSign();
    }

    void Procedure01()
    {
        hetty.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure01X);
    }

    //戰鬥
    void Procedure01X()
    {
        // This second callback looks the NPC up by key again if the field has become null, and
        // then restores its continue sign.
        StartStroyBattle(Procedure02, ()=>{
            if(hetty == null)
            {
                hetty = RoleManager.Instance.GetNPCByNameKey("k10016"); //赫緹
            }
            hetty.AddTaskSign(TaskSignType.ContinueM);
        });
    }

    void Procedure02()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // With player tY 12 and NPC tY 9 the NPC walks 5 tiles right, while a smaller or equal
        // player tY sends it left.
        node.moveDatas.Add(new MoveCtrlData((player.tY > hetty.tY)? RoleDir.right : RoleDir.left , 5, 0.1f));
        hetty.StartMove(node, Procedure03);
    }

    void Procedure03()
    {
        //【替換NPC】
        hetty.gameObject.SetActive(false);
        NPCLoadData npcdata = hetty.loadData;
        npcdata.battleState = NPCBattleState.DoNotBattle;
        npcdata.loadState = LoadState.DoNotLoad;
        
        NPCBase nextNPC = RoleManager.Instance.GetNPCByNameKey("k10015"); //皮瑞納


        npcdata = nextNPC.loadData;
        npcdata.missionId = GetNextMainMissionId();
        npcdata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nextNPC.AddTaskSign(TaskSignType.FinishM);

        SetState(Mission.State.Completed);
        GameUIControl.Instance.AllowControl();
    }
}

/// 找吃的
/// Rival发射接任务信号（接受模式下）

using System.Collections.Generic;
using DG.Tweening;
using VelreVik;
using UnityEngine;

/// <summary>
/// Scripted walk after the rival is talked to: the rival moves first, then both walk to a meeting
/// spot and a second dialog plays. The rival's final tile is then saved, and Karen's entry is set
/// up to carry the next main mission.
/// </summary>
public class Mission_M_54_2 : Mission
{
    private NPCBase rival;
    private PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp is expected to be a BattleMissionParam that carries the rival as its NPC.
        BattleMissionParam p = mp as BattleMissionParam;
        rival = p.npc;

        Procedure01();
    }
    private void Procedure01()
    {
        // The rival walks rivalFirstMove first. After it arrives, the rival walks rivalMove and the
        // player walks playerMove at the same time.
        MoveCtrlNode rivalFirstMove = new MoveCtrlNode(), rivalMove = new MoveCtrlNode(), playerMove = new MoveCtrlNode();
        // 如果主角在rival上面
        if (player.tY > rival.tY)
        {
            /// 主角去rival下面
            rivalFirstMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));
            // In this branch the player's route is fixed and does not depend on positions. The
            // rival moves 2 left and 1 up first, then 4 left and 10 up, for 6 left and 11 up in
            // total. The player's route adds up to 5 left and 10 up.
            rivalFirstMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1));
            rivalFirstMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));

            /// rival走到绿化带
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 4));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 8));
            // A step of 0 tiles only carries a direction and adds no distance.
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 0));

            /// 主角也走到绿化带
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 4));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 6));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0));
        }
        else
        {
            /// 主角去rival下面
            rivalFirstMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2));

            /// rival走到绿化带
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2));
            // The rival's first move of 2 up takes it off its start tile, and the second route
            // adds 6 left and 9 up. Both branches therefore bring the rival to the tile 6 left and
            // 11 up of where it began.
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 5));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 6));
            rivalMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 0));

            /// 主角也走到绿化带
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, rival.tX - player.tX));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, rival.tY - player.tY));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 4));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 5));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 3));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.up, 3));
            playerMove.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0));
        }

        // Only after the rival's first move ends do both routes start. The player's callback alone
        // leads to Procedure02; the rival's route has none.
        rival.StartMove(rivalFirstMove, () => {
            // 移动前，将不可停下的运动状态改为“不可用”。
            Panel_Control.Instance.ResetBicycleBtn(false);
            Panel_Control.Instance.ResetRunBtn(false);
            // 将主角移动状态改为idle
            player.ChangePlayState(PlayState.idle);
            // Clears the run flag along with the idle state so the scripted route starts from
            // walking.
            player.bRun = false;
            // 让rival和主角走到目标地点
            rival.StartMove(rivalMove);
            player.StartMove(playerMove, Procedure02);
        });
    }
    private void Procedure02()
    {
        rival.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure03);
    }
    private void Procedure03()
    {
        // Saves the rival's current tile and a right-facing direction with usePositionSettings, so
        // its entry keeps the spot where the walk ended.
        NPCLoadData ld = rival.loadData;
        ld.x = rival.tX;
        ld.y = rival.tY;
        ld.dir = RoleDir.right;
        ld.usePositionSettings = true;
        ld.battleState = NPCBattleState.DoNotBattle;

        // 让Karen接任务
        NPCLoadData karenData = DataManager.I.currData.GetTaskNPCLoadData("k10062");
        // The mission completes and control returns whenever Karen's load data exists, whether or
        // not she is loaded in this area. Without it the code logs the warning and returns.
        if (karenData != null)
        {
            // These are the same area, map, tile and facing values that Upgrade_2_2_0 writes for
            // Karen. Unlike the upgrade, this step takes the next main mission id instead of 2127
            // and leaves loadState as it was.
            karenData.battleState = NPCBattleState.BattleAndSendMissionParam;
            karenData.missionId = GetNextMainMissionId();
            karenData.taskSignType = TaskSignType.FinishM;
            karenData.areaType = GameAreaType.MA_T1;
            karenData.mapType = MapAreaType.TM_Machinery;
            karenData.x = 140;
            karenData.y = 123;
            karenData.dir = RoleDir.down;
            karenData.usePositionSettings = true;

            // The live NPC gets the sign only if it is in the scene now; otherwise the
            // taskSignType set on the load data above holds it.
            NPCBase k10062 = RoleManager.Instance.GetNPCByNameKey("k10062");
            if (k10062 != null)
            {
                k10062.SetTaskSign(TaskSignType.FinishM);
            }
            SetState(Mission.State.Completed);
            GameUIControl.Instance.AllowControl();
            return;
        }
        // [Bug#N2-019 Idea#2-006] Resolved: 增加了一个问题上报
        Debug.LogWarning("[Error] Not find task npc load data, key = k10062");
    }


    /// <summary>
    /// Save upgrade step. It stops at the first record with hashId 2126 whatever its state. A state
    /// at or after Completed queues missions 2127 and 1055 as PickUped and then places Karen.
    /// </summary>
    public static void Upgrade_2_2_0()
    {
        /// 如果有此任务记录，且已取得
        /// 推进任务，接【机密】补给路线
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, count = missions.Count; i < count; i++)
        {
            MissionData ms = missions[i];
            if (ms.hashId == 2126)
            {
                if (ms.state >= Mission.State.Completed)
                {
                    {
                        // The inner braces give each IdPairState its own scope, so the name idPair
                        // can be used twice.
                        IdPairState idPair = new IdPairState
                        {
                            id = 2127,
                            toState = Mission.State.PickUped,
                        };
                        MonoSingleton<MissionManager>.Instance.AddCacheState(idPair);
                    }
                    {
                        IdPairState idPair = new IdPairState
                        {
                            id = 1055,
                            toState = Mission.State.PickUped,
                        };
                        MonoSingleton<MissionManager>.Instance.AddCacheState(idPair);
                    }
                    /// 转移Karen
                    NPCLoadData karenData = DataManager.I.currData.GetTaskNPCLoadData("k10062");
                    if (karenData != null)
                    {
                        // Unlike Procedure03, this path also sets loadState and uses the fixed
                        // mission id 2127.
                        karenData.loadState = LoadState.LoadAndActive;
                        karenData.battleState = NPCBattleState.BattleAndSendMissionParam;
                        karenData.missionId = 2127;
                        karenData.taskSignType = TaskSignType.FinishM;
                        karenData.mapType = MapAreaType.TM_Machinery;
                        karenData.areaType = GameAreaType.MA_T1;
                        karenData.x = 140;
                        karenData.y = 123;
                        karenData.dir = RoleDir.down;
                        karenData.usePositionSettings = true;
                    }
                    else
                    {
                        // [Bug#N2-019 Idea#2-006] Resolved: 增加了一个问题上报
                        Debug.LogWarning("[Error] Not find task npc load data, key = k10062");
                    }
                }
                break;
            }
        }

    }
    /// 如果已接【机密】补给路线
    /// 转移Karen到MA_T1的初始坐标，发出感叹号
    public static void Upgrade_2_2_1()
    {
        // Uses the same test as Upgrade_2_2_0, the first 2126 record at or after Completed, and
        // passes the actual changes to UnifiedChange.To_V_2_2_1_C1.
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, count = missions.Count; i < count; i++)
        {
            MissionData ms = missions[i];
            if (ms.hashId == 2126)
            {
                if (ms.state >= Mission.State.Completed)
                {
                    UnifiedChange.To_V_2_2_1_C1();
                }
                break;
            }
        }
    }

}

/*
 * Locks input, turns the param's NPC toward the player, and blocks battling it. After the pickup
 * dialog, it prepares NPC k10068 to battle with the next main mission at a fixed place, marks the
 * NPC, completes this mission and unlocks input.
 */
using UnityEngine;
using DG.Tweening;

public class Mission_M_58_2 : Mission
{
	public Mission_M_58_2() : base()
	{
	}

	public override void HandleParam(MissionParam mp)
	{
		// 不让控制
		GameUIControl.Instance.NotAllowControl();

		NPCBase npc = (mp as BattleMissionParam).npc;
		// 转向面向主角
		npc.TowardToRole(PlayerControl.Instance);
		// 去除问号显示
		npc.RemoveTaskSign();
		// 不可和本NPC战斗
		npc.loadData.battleState = NPCBattleState.DoNotBattle;

		// 打开对话框
		UIDialogMenu.Instance.Open(pickUpDialogId, () => {
			// All changes happen in the dialog callback, after the dialog is done.
			NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10068");
			if (data != null)
			{
				// 开启战斗
				data.battleState = NPCBattleState.BattleAndSendMissionParam;
				data.missionId = GetNextMainMissionId();
                data.taskSignType = TaskSignType.FinishM;
                // These place fields go with usePositionSettings being true and put k10068 in area
                // PS_F3_A1, map TM_Pasai, at x 115, y 103, facing down.
                data.areaType = GameAreaType.PS_F3_A1;
                data.mapType = MapAreaType.TM_Pasai;
                data.usePositionSettings = true;
                data.x = 115;
                data.y = 103;
                data.dir = RoleDir.down;

				NPCBase hanNPC = RoleManager.Instance.GetNPCByNameKey("k10068");
				if (hanNPC != null)
				{
					// 添加完成任务标记
					hanNPC.SetTaskSign(TaskSignType.FinishM);
					SetState(Mission.State.Completed);

					// 可以控制主角
					GameUIControl.Instance.AllowControl();
					// If the data or live NPC is missing, the mission stays incomplete and input
					// is not unlocked.
					return;
				}
			}

			Debug.LogWarning("[Error] Not found task npc load data, key = k10068");
		});
	}
}

/*
 * Locks input, turns the param's NPC toward the player, blocks battling it, and shows the pickup
 * dialog.
 */
using UnityEngine;
using DG.Tweening;

public class Mission_M_57_1 : Mission
{
	public Mission_M_57_1() : base()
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
			// Completion and unlocking happen only in the dialog callback, so input stays locked
			// until then.
			SetState(Mission.State.Completed);
			// 可以控制主角
			GameUIControl.Instance.AllowControl();
		});
	}
}

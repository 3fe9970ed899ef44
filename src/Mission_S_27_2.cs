/*
 * Advances the mission on item pickups, showing each resolved item as an award; once the state
 * reaches Completed or later, a confirmation box leads to Step1, which places and activates an NPC
 * that does not battle.
 */
using UnityEngine;

public class Mission_S_27_2 : Mission
{
	public override void HandleParam(MissionParam mp)
	{
		PickItem pi = mp as PickItem;
		if(pi != null)
		{
			Item item = MonoSingleton<ItemManager>.Instance.GetItem(pi.item_hashId);
			if(item != null)
			{
				MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName());
				this.AddStep();
			}
			else 
			{
				Debug.LogWarning("参数有误");
			}
		}
		// This check sits outside the PickItem branch, so any param that reaches a mission at or
		// past Completed shows the box again.
		if(this.state >= Mission.State.Completed)
		{
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k130006"),Step1);
		}
	}
	void Step1()
	{
			//解锁黄芪人
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10056");
		ld.areaType = GameAreaType.MA_T1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.AcceptS;
	}
}

using UnityEngine;

/// <summary>
/// Each pickup of a valid item shows it as an award and advances the step count by one.
/// </summary>
public class Mission_S_15_2 : Mission
{
	public override void HandleParam(MissionParam mp)
	{
		PickItem pickItem = mp as PickItem;
		if (pickItem != null)
		{
			Item item = MonoSingleton<ItemManager>.Instance.GetItem(pickItem.item_hashId);
			if (item != null)
			{
				MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName(), 0);
				this.AddStep();
			}
			else
			{
				Debug.LogWarning("参数有误");
			}
		}
		// Checked outside the pickup branch, so any param, even a non-pickup one, reopens the box
		// once the mission is completed.
		if (this.state >= Mission.State.Completed)
		{
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k130004"), this.Step1);
		}
	}

	private void Step1()
	{
		// Step1 runs only when the player confirms the box; it edits the shared NPC load entry in
		// place.
		NPCLoadData taskNPCLoadData = DataManager.I.currData.GetTaskNPCLoadData("k10044");
		taskNPCLoadData.areaType = GameAreaType.WI_T2_H5_L1;
		taskNPCLoadData.loadState = LoadState.LoadAndActive;
		taskNPCLoadData.battleState = NPCBattleState.DoNotBattle;
		taskNPCLoadData.taskSignType = TaskSignType.AcceptS;
	}
}

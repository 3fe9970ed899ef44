/// <summary>
/// The museum group's first step (3028), which Kaer (k10061) sends when talked to after M_52_2:
/// his pick-up dialog, then the step taken up and Kaer back to his menu of the group's steps.
/// </summary>
public class Mission_S_28_1 : Mission
{
	public override void HandleParam(MissionParam mp)
	{
		GameUIControl.Instance.NotAllowControl();
		MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Step01);
	}
	void Step01()
	{
		if(state < (int)State.Enable)
		{
			SetState(State.Enable);
		}
		NPCLoadData nd = DataManager.I.currData.GetTaskNPCLoadData("k10061");
		nd.battleState = NPCBattleState.DoNotBattle;

		GameUIControl.Instance.AllowControl();
	}
}

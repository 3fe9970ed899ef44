/// <summary>
/// The first step of k10020's group (3008), which he sends when talked to in the water house where
/// 30020 put him: his pick-up dialog, then the step done, so that the group's pick-ups (30027) begin.
/// </summary>
public class Mission_S_8_1 : Mission
{
	public override void HandleParam(MissionParam mp)
	{
		if (state >= State.Completed)
		{
			return;
		}
		GameUIControl.Instance.NotAllowControl();
		MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Step01);
	}
	void Step01()
	{
		SetState(State.Completed);
		GameUIControl.Instance.AllowControl();
	}
}

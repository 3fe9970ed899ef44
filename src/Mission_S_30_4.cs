/*
 * Any param opens a dialog with control blocked; its callback marks the mission Finish and
 * restores control.
 */
using UnityEngine;

public class Mission_S_30_4 : Mission 
{
	public Mission_S_30_4()
	{
	}

	public override void HandleParam (MissionParam mp)
	{
		GameUIControl.Instance.NotAllowControl();
		MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Step01);
	}
	void Step01()
	{
		SetState(Mission.State.Finish);
		GameUIControl.Instance.AllowControl();
	}
}

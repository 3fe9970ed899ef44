/*
 * Any mission param opens a dialog and blocks player control. The dialog's callback, Step01,
 * places and activates an NPC linked to mission 30106, marks this mission Finish and then gives
 * control back.
 */
using UnityEngine;

public class Mission_S_30_3 : Mission 
{
	DialogMission dm = new DialogMission();
	public Mission_S_30_3()
	{
	}
	public void Init(int dlgId, string npcKey)
	{
		Debug.Log("Init");
		dm.dialogId = dlgId;
		dm.npcKey = npcKey;
	}
	public override void HandleParam (MissionParam mp)
	{
		Debug.Log("ShuMai");
		GameUIControl.Instance.NotAllowControl();
		// Show is raised to Enable before the dialog opens; every other state passes through
		// unchanged.
		if(state == State.Show)
		{
			state = State.Enable;
		}
		MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Step01);
	}
	void Step01()
	{
		GameData gd = DataManager.I.currData;
		NPCLoadData nd = gd.GetTaskNPCLoadData("k14025");
		nd.areaType = GameAreaType.TH_T1_H1_L1;
		nd.loadState = LoadState.LoadAndActive;
		nd.battleState = NPCBattleState.BattleAndSendMissionParam;
		nd.missionId = 30106;
		nd.taskSignType = TaskSignType.FinishM;

		SetState(Mission.State.Finish);
		
		GameUIControl.Instance.AllowControl();
	}
}

using System.Collections.Generic;
public class Mission_S_29_1 : Mission
{
	/// <summary>
	/// 由于欠考虑, 本任务的结束任务和开放新任务的放在同一个任务中, 以前的逻辑是从 a开始到 c增加一个新的任务.
	/// 需要更新数据. 将旧的 b任务中的数据放入 c中着手新任务.
	/// </summary>
	public static void Upgrade_2_1_0()
	{
		List<MissionData> list = DataManager.I.currData.missions;
		for(int i = 0, iMax = list.Count; i < iMax; i ++)
		{
			MissionData data = list[i];
			if(data.hashId == 1024)
			{
				// Only quests in state 3 or 4 for this id get the follow-up unlocked; other states
				// are left as they are.
				if(data.state == Mission.State.Completed || data.state == Mission.State.Finish)
				{
					IdPairState ips = new IdPairState();
					ips.id = 30103;
					ips.toState = Mission.State.UnLocked;
					// The unlock is cached on the manager rather than written into the list being
					// iterated.
					MonoSingleton<MissionManager>.Instance.AddCacheState(ips);
					UnifiedChange.To_V_2_1_C4();
				}
			}
			else if(data.hashId == 1052)
			{
				if(data.state == Mission.State.Completed || data.state == Mission.State.Finish)
				{
				// Same upgrade rule as above, applied to the other finished quest.
				IdPairState ips = new IdPairState();
				ips.id = 30100;
				ips.toState = Mission.State.UnLocked;
				MonoSingleton<MissionManager>.Instance.AddCacheState(ips);
				UnifiedChange.To_V_2_1_C5();
				}
			}
		}
	}
	/// <summary>
	/// In play, what Upgrade_2_1_0 gives an old save: a finished 1024 opens 30103, a finished 1052
	/// opens 30100, and the NPC who lists it shows the side-mission sign.
	/// </summary>
	public static void Open(int finishedId)
	{
		Mission m = MonoSingleton<MissionManager>.Instance.GetMission(finishedId == 1024 ? 30103 : finishedId == 1052 ? 30100 : -1);
		if(m == null || m.state >= Mission.State.UnLocked)
		{
			return;
		}
		m.SetState(Mission.State.UnLocked);
		if(finishedId == 1024)
		{
			UnifiedChange.To_V_2_1_C4();
		}
		else
		{
			UnifiedChange.To_V_2_1_C5();
		}
	}
}

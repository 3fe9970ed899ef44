using System.Collections.Generic;

/// <summary>
/// A state to put a mission in (save upgrades queue them on MissionManager).
/// </summary>
public class IdPairState
{
    public int id;
    public Mission.State toState;

    /// <summary>Missions that are not registered are skipped.</summary>
    public static void SetStates(List<IdPairState> list)
    {
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            Mission m = MonoSingleton<MissionManager>.Instance.GetMission(list[i].id);
            if (m != null)
            {
                m.SetState(list[i].toState);
            }
        }
    }
}

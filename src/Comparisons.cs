using System.Collections.Generic;

/// <summary>
/// Comparison delegates for List.Sort.
/// </summary>
public static class Comparisons
{
    private static readonly IComparer<Mission> missionOrder = new SortMissionList();

    /// <summary>SortMissionList's order: main before side, higher state first, then by id.</summary>
    public static int SortMission(Mission x, Mission y)
    {
        return missionOrder.Compare(x, y);
    }
}

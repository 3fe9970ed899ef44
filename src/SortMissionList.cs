/*
 * Orders missions by mainType ascending, then by state descending, then by hashId ascending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 任务数据按照类型和状态排序。
/// </summary>
public class SortMissionList : IComparer<Mission>
{
    public int Compare(Mission x, Mission y)
    {
        int i = (int)x.mainType;
        int j = (int)y.mainType;

        if (i != j)
        {
            return i.CompareTo(j);
        }
        else
        {
            if (x.state == y.state)
            {
                return x.hashId.CompareTo(y.hashId);
            }
            else
            {
                // Negated so that the higher state sorts first: of two missions of one type with
                // states 2 and 1, the state-2 mission comes first.
                return - x.state.CompareTo(y.state);
            }
        }
    }
}

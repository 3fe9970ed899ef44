using System;
using System.Collections.Generic;

/// <summary>
/// The saved state of the map's restriction points (a role blocking a way until a mission lifts
/// it): the keys of the points that are open.
/// </summary>
[Serializable]
public class AreaRestrict
{
    public List<int> openKeys = new List<int>();

    public bool IsOpen(int key)
    {
        return openKeys.Contains(key);
    }

    public void Open(int key)
    {
        if (!openKeys.Contains(key))
            openKeys.Add(key);
    }
}

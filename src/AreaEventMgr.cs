/*
 * Maps from/to area predicates to handlers; OnChange gives the continuation to the first predicate
 * that matches in dictionary enumeration order, else calls it directly.
 */
using System;
using System.Collections.Generic;

public static class AreaEventMgr
{
    static Dictionary<Func<int,int,bool>, Action<Action>> handlers = new Dictionary<Func<int, int, bool>, Action<Action>>();

    public static void Add(Func<int,int,bool> hasEvent, Action<Action> handleEvent)
    {
        // Registering an equal predicate delegate twice throws, as it is the key.
        handlers.Add(hasEvent, handleEvent);
    }

    public static void OnChange(GameAreaType from, GameAreaType to, Action toCallback)
    {
        foreach (var item in handlers)
        {
            if(item.Key((int)from, (int)to))
            {
                item.Value(toCallback);
                return;
            }
        }

        toCallback?.Invoke();
    }
    //from:旧， to：新
    //toAreas: 邻区
    //fromAreas: 原有可通行
    public static bool HasEvent(int from, int to, List<int> fromAreas, List<int> toAreas)
    {
        // Example: from 1, to 2, fromAreas {1}, toAreas {2} gives true.
        if (!fromAreas.Contains(from)) return false;

        if (!toAreas.Contains(to)) return false;
        
        if (fromAreas.Contains(to)) return false;

        if (toAreas.Contains(from)) return false;

        return true;
    }
}

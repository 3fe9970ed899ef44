using System.Collections.Generic;
using Framework.RPGMap;
using UnityEngine;

/// <summary>
/// The map table (Resources/MapDataMgr): every game area's tiles, the encounter tables, the
/// mutable objects, and the born point a new game and a forced return use.
/// </summary>
public class MapDataMgr : ScriptableObject
{
    public FastTravelPoint bornPoint;
    public List<MapAreaInfo> areas = new List<MapAreaInfo>();
    public List<FightData> fights = new List<FightData>();
    public List<MutableObjArea> mutObjAreas = new List<MutableObjArea>();

    static MapDataMgr instance;

    public static MapDataMgr Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load<MapDataMgr>("MapDataMgr");
            return instance;
        }
    }

    public MapAreaInfo GetArea(GameAreaType gameArea)
    {
        foreach (MapAreaInfo a in areas)
        {
            if (a.gameArea == gameArea)
                return a;
        }
        return null;
    }

    public FightData GetFight(int id)
    {
        foreach (FightData f in fights)
        {
            if (f.id == id)
                return f;
        }
        return null;
    }

    public MutableObjArea GetMutObjArea(MapAreaType mapArea, GameAreaType gameArea)
    {
        foreach (MutableObjArea a in mutObjAreas)
        {
            if (a.mapArea == mapArea && a.gameArea == gameArea)
                return a;
        }
        return null;
    }
}

using UnityEngine;

/// <summary>
/// Looks up the creature tables (PokemonDataMgr) and the wild-creature rules.
/// </summary>
public class PokemonMgr : MonoSingleton<PokemonMgr>
{
    private PokemonDataMgr dataMgr;

    public PokemonDataMgr Data
    {
        get
        {
            if (dataMgr == null)
            {
                dataMgr = Resources.Load<PokemonDataMgr>("PokemonDataMgr");
                if (dataMgr == null)
                    dataMgr = ScriptableObject.CreateInstance<PokemonDataMgr>();
            }
            return dataMgr;
        }
    }

    /// <summary>
    /// Null for an unknown kind.
    /// </summary>
    public PokemonDataInDB GetPokemonDataInDB(int hashId)
    {
        var list = Data.database;
        for (int i = 0, imax = list.Count; i < imax; i++)
            if (list[i].hashId == hashId)
                return list[i];
        return null;
    }

    /// <summary>
    /// Null for an unknown AI id.
    /// </summary>
    public PokemonAISetting GetPokemonAISettings(int aiId)
    {
        var list = Data.aiSettings;
        for (int i = 0, imax = list.Count; i < imax; i++)
            if (list[i].hashId == aiId)
                return list[i];
        return null;
    }

    private PokemonAreaSetting GetAreaSetting(GameAreaType area)
    {
        var list = Data.areaSettings;
        for (int i = 0, imax = list.Count; i < imax; i++)
            if (list[i].area == area)
                return list[i];
        return null;
    }

    /// <summary>
    /// The state a rare creature of the area is immune to; every state where the area has no row.
    /// </summary>
    public AbnormalState SetImmuneState(GameAreaType area)
    {
        PokemonAreaSetting s = GetAreaSetting(area);
        return s == null ? AbnormalState.All : s.immune;
    }

    /// <summary>
    /// A rare creature's chance to run away in the given turn (counted from 1): the area's first
    /// turn rate, growing each turn, at most 1. Areas without a row use 0.1 growing by 0.05.
    /// </summary>
    public float ElvesRunWayRate(GameAreaType area, int turns)
    {
        PokemonAreaSetting s = GetAreaSetting(area) ?? new PokemonAreaSetting();
        return Mathf.Clamp01(s.runAwayRate + s.runAwayRatePerTurn * Mathf.Max(0, turns - 1));
    }
}

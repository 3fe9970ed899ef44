using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The creature tables, read from Resources/PokemonDataMgr.json: the kinds, the AI opponents and
/// the per-area wild rules.
/// </summary>
public class PokemonDataMgr : ScriptableObject
{
    public List<PokemonDataInDB> database = new List<PokemonDataInDB>();
    public List<PokemonAISetting> aiSettings = new List<PokemonAISetting>();
    public List<PokemonAreaSetting> areaSettings = new List<PokemonAreaSetting>();
}

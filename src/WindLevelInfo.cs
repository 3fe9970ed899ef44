using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wind temple's monsters (Resources/WindLevelInfo.json): the AI ids (PokemonDataMgr's AI
/// settings) met on each floor, one picked at random for a battle.
/// </summary>
public class WindLevelInfo : MonoSingleton<WindLevelInfo>
{
    [System.Serializable]
    public class Floor
    {
        public List<int> aiIds = new List<int>();
    }

    /// <summary>Floor 1 first.</summary>
    [SerializeField]
    private List<Floor> floors = new List<Floor>();

    /// <summary>
    /// An AI id for a battle on this floor (floors past the last use the last one).
    /// </summary>
    public int GetLevel(int floor)
    {
        List<int> ids = floors[Mathf.Clamp(floor, 1, floors.Count) - 1].aiIds;
        return ids[Random.Range(0, ids.Count)];
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's fixed tables that RoleManager and the loading screen read (Resources/FixedDataManager):
/// the NPCs' paths (an NPC's defAction indexes moveDatas), the NPCs of every area, and the keys of
/// the loading tips.
/// </summary>
public class FixedDataManager : ScriptableObject
{
    public List<MoveCtrlNode> moveDatas = new List<MoveCtrlNode>();
    public List<NPCAreaData> npcAreaDatas = new List<NPCAreaData>();
    public List<string> loadingTexts = new List<string>();

    public void GetRoleMarData(ref List<MoveCtrlNode> moves, ref List<NPCAreaData> areas)
    {
        moves = moveDatas;
        areas = npcAreaDatas;
    }

    /// <summary>A copy of the tip keys, which the caller may shuffle.</summary>
    public void GetLoadingTextData(ref List<string> keys)
    {
        keys = new List<string>(loadingTexts);
    }
}

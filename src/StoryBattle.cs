using System;
using System.Collections.Generic;

/// <summary>
/// The enemy of a mission's story battle (hashId is the mission id): the NPC of npcKey, or a wild
/// team when empty, with the AI creatures aiIds (PokemonMgr AI settings), on the scene sceneType.
/// </summary>
[Serializable]
public class StoryBattle
{
    public int hashId;
    public string npcKey;
    public List<int> aiIds = new List<int>();
    public FightSceneType sceneType;
}

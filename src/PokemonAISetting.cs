using System;
using System.Collections.Generic;

/// <summary>
/// An opponent creature as trainers, story battles and wild encounters name it by its AI id: the
/// kind, the level and (optionally) the skills it uses.
/// </summary>
[Serializable]
public class PokemonAISetting
{
    public int hashId;
    public int pokemonId;
    public int lv = 1;
    /// <summary>Skill ids; empty to take the kind's skills at this level.</summary>
    public List<int> skillIds = new List<int>();
    /// <summary>Nature; -1 for a random one.</summary>
    public int temper = -1;
}

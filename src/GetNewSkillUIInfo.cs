using System.Collections.Generic;

/// <summary>
/// What Panel_GetNewSkill shows for one creature: the creature and the skills it just learned.
/// </summary>
public class GetNewSkillUIInfo
{
    public PokemonData target;
    public List<SkillData> skillLearned = new List<SkillData>();
}

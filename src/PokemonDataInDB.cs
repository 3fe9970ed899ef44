using System;
using System.Collections.Generic;

/// <summary>
/// A creature kind's fixed data, one row of the creature table (Resources/PokemonDataMgr.json).
/// </summary>
[Serializable]
public class PokemonDataInDB
{
    public int hashId;
    /// <summary>Localization key of the name.</summary>
    public string nameKey;
    public string icon;
    public string image;
    public int battleAttribute;
    public int attribute2;
    /// <summary>Base stats of the kind.</summary>
    public PokemonAbility race = new PokemonAbility();
    /// <summary>Skills learned by level: skillIds[i] at level skillLevels[i].</summary>
    public List<int> skillIds = new List<int>();
    public List<int> skillLevels = new List<int>();
    /// <summary>Exp given for defeating it, per level.</summary>
    public int baseExp;
    /// <summary>0 to 255; higher is easier to catch.</summary>
    public int catchRate = 45;
    /// <summary>The stat (Abilities index) its effort values are best spent on.</summary>
    public int recommendAb;
    /// <summary>The nature that suits it best.</summary>
    public int recommendTemper;
    /// <summary>The kind it evolves into (0 for none) and the level it does so at.</summary>
    public int evolveId;
    public int evolveLevel;
    /// <summary>The kind's grade.</summary>
    public RareDegree rare;

    public string GetName()
    {
        return Localization.Get(nameKey);
    }

    public string GetBattleAttributeIconName()
    {
        return BattleAttributeUtil.GetIconName(battleAttribute);
    }

    public string GetBattleAttribute2IconName()
    {
        return BattleAttributeUtil.GetIconName(attribute2);
    }

    public int GetRecommendAbIndex()
    {
        return recommendAb;
    }

    /// <summary>
    /// The last four skills learned at or below the level, oldest first.
    /// </summary>
    public List<int> GetSkillsAtLevel(int lv)
    {
        List<int> res = new List<int>();
        for (int i = 0, imax = Math.Min(skillIds.Count, skillLevels.Count); i < imax; i++)
        {
            if (skillLevels[i] <= lv && !res.Contains(skillIds[i]))
                res.Add(skillIds[i]);
        }
        if (res.Count > 4)
            res.RemoveRange(0, res.Count - 4);
        return res;
    }
}

using System;

/// <summary>
/// A skill's fixed data, one row of the skill table (Resources/SkillDataManager.json). What a skill
/// does besides its damage is the buff of its id (BattleBuffMgr.GetRawBuff).
/// </summary>
[Serializable]
public class SkillDataInDB
{
    public int hashId;
    /// <summary>Localization key of the name.</summary>
    public string name;
    /// <summary>Localization key of the description.</summary>
    public string desc;
    /// <summary>The skill's attribute (element), compared with the creatures' attributes.</summary>
    public int attribute;
    public DamageType damageType;
    /// <summary>Base power; 0 for a skill that does no damage.</summary>
    public int power;
    /// <summary>Chance to hit in percent.</summary>
    public int hitRate = 100;
    /// <summary>Uses (PP) when full.</summary>
    public int maxTimes;
    /// <summary>Acts before the skills without the flag in the same turn.</summary>
    public bool actionAtFirst;
    /// <summary>The name of its effect (a SkillFxAnim that BattleBuffMgr loads); none plays without.</summary>
    public string fx;

    public string GetName()
    {
        return Localization.Get(name);
    }

    public string GetDesc()
    {
        return Localization.Get(desc);
    }
}

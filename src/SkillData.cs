using System;

/// <summary>
/// A skill a creature has equipped, with the uses (PP) it has left.
/// </summary>
[Serializable]
public class SkillData
{
    public int hashId;
    public int times;

    public SkillDataInDB GetDatabase()
    {
        return SkillDataManager.Instance.GetSkillDataInDB(hashId);
    }

    /// <summary>
    /// Uses when full; 0 for an unknown skill.
    /// </summary>
    public int MaxTimes()
    {
        SkillDataInDB db = GetDatabase();
        return db == null ? 0 : db.maxTimes;
    }

    public SkillData Clone()
    {
        return new SkillData { hashId = hashId, times = times };
    }
}

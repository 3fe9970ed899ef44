using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skill table, read from Resources/SkillDataMgr.json.
/// </summary>
public class SkillDataMgr : ScriptableObject
{
    private static SkillDataMgr _instance;

    public List<SkillDataInDB> database = new List<SkillDataInDB>();
    /// <summary>How well a skill's attribute does against a creature's attribute.</summary>
    public List<AttributeRestraint> restraints = new List<AttributeRestraint>();

    public static SkillDataMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<SkillDataMgr>("SkillDataMgr");
                if (_instance == null)
                    _instance = ScriptableObject.CreateInstance<SkillDataMgr>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public SkillDataInDB GetSkillDataInDB(int hashId)
    {
        for (int i = 0, imax = database.Count; i < imax; i++)
            if (database[i].hashId == hashId)
                return database[i];
        return null;
    }

    /// <summary>
    /// The factor of a skill attribute against a creature attribute: the table's row, 1 without one.
    /// </summary>
    public float GetRestraint(int skillAttribute, int pkmAttribute)
    {
        for (int i = 0, imax = restraints.Count; i < imax; i++)
        {
            AttributeRestraint r = restraints[i];
            if (r.attack == skillAttribute && r.defence == pkmAttribute)
                return r.scale;
        }
        return 1f;
    }
}

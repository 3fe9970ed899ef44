using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skill table (its rows and the attribute table), read from Resources/SkillDataManager.json.
/// </summary>
public class SkillDataManager : MonoSingleton<SkillDataManager>
{
	public List<SkillDataInDB> database;
	/// <summary>How well a skill's attribute does against a creature's attribute.</summary>
	public List<AttributeRestraint> restraints = new List<AttributeRestraint>();

	/// <summary>
	/// A linear search by hashId. It returns null for an unknown id or before the database is
	/// assigned.
	/// </summary>
	public SkillDataInDB GetSkillDataInDB(int sID)
	{
	    if(database == null)
	    {
	        return null;
	    }

		for (int i = 0, j = database.Count; i < j; i++)
		{
			SkillDataInDB skillDataInDB = database[i];

			if (skillDataInDB.hashId == sID)
			{
				return skillDataInDB;
			}
		}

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

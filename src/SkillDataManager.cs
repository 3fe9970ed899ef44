using System.Collections.Generic;
using UnityEngine;

public class SkillDataManager : MonoSingleton<SkillDataManager>
{
	public List<SkillDataInDB> database;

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
}

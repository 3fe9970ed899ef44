/*
 * Keeps serialized item records, which are found by hashId through a linear scan or returned as
 * the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDataMgr : ScriptableObject
{
	[SerializeField]
	private List<ItemDataInDB> database = new List<ItemDataInDB>();

	public ItemDataInDB GetData(int itemId)
	{
		for (int index = 0, total = database.Count; index < total; index++)
		{
			ItemDataInDB data = database[index];
			if (data.hashId == itemId)
			{
				// When hashIds repeat, the earliest matching entry is returned.
				return data;
			}
		}
		return null;
	}

	public List<ItemDataInDB> GetData()
	{
		return database;
	}
}

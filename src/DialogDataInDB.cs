/*
 * Keeps an ordered list of dialog items under a numeric id and answers index queries on it,
 * returning null when out of range and listing each distinct non-empty image name once, in
 * first-seen order.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DialogDataInDB
{
	public int hashId = -1;
	public List<DialogItem> items = new List<DialogItem>();

	public bool IsLastDialogItem (int index)
	{
		// With an empty list this compares against -1.
		return index == this.items.Count - 1;
	}

	public DialogItem GetDialogItem (int index)
	{
		if (index >= 0 && index < this.items.Count) {
			return items [index];
		}
		return null;
	}

	public List<string> GetImageAssetNames ()
	{
		List <string> names = new List<string> ();
		string imageName = string.Empty;
		for (int i = 0, n = this.items.Count; i < n; i++) {
			imageName = items [i].GetImageName ();
			// 不為空 且 尚未加入清單
			if (!string.IsNullOrEmpty (imageName) && 
			    !names.Contains (imageName)) {
				names.Add (imageName);
			}
		}
		return names;
	}
}

/*
 * Holds serialized buff definitions and finds them by id. Each entry carries its triggers,
 * lifetime, id lists and icon names, and can be cloned. The manager keeps the list as a Unity
 * asset and scans it in order to find an entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
[Serializable]
public class BattleBuffDataInDB
{
	public int hashId;

	public BattleBuff.Attach attachType;
	public BattlePhase affectTrigger;

	public BattlePhase tickTrigger;

	public BattlePhase endTrigger;

	public int lifeTime;

	public List<int> toCancel = new List<int>();
	public List<int> toCover = new List<int>();
    // 图标名列表
    public List<string> iconNames = new List<string>();

    /// <summary>
    /// Copies each list item by item into the new object's own lists, so adding to or removing from
    /// a clone's lists leaves the stored entry unchanged.
    /// </summary>
    public BattleBuffDataInDB Clone() {
        BattleBuffDataInDB b = new BattleBuffDataInDB();
        b.hashId = this.hashId;
        b.attachType = this.attachType;
        b.affectTrigger = this.affectTrigger;
        b.tickTrigger = this.tickTrigger;
        b.endTrigger = this.endTrigger;
        b.lifeTime = this.lifeTime;
        for (int i = 0; i < toCancel.Count; i++) {
            b.toCancel.Add(toCancel[i]);
        }
        for (int i = 0; i < toCover.Count; i++) {
            b.toCover.Add(toCover[i]);
        }
        for (int i = 0; i < iconNames.Count; i++) {
            b.iconNames.Add(iconNames[i]);
        }
        return b;
    }
}

public class BattleBuffDataMgr : ScriptableObject
{
	// serialize in file
	[SerializeField]
	private List<BattleBuffDataInDB> database = new List<BattleBuffDataInDB>();


	/// <summary>
	/// Returns the first entry whose hashId matches, so a later duplicate id is never reached; an
	/// unknown id gives null. The result is the stored instance itself, not a clone.
	/// </summary>
	public BattleBuffDataInDB GetBattleBuffDataInDB(int id)
	{
        BattleBuffDataInDB data;
        int cnt = database.Count;
        for (int i = 0; i < cnt; i++)
        {
            data = database[i];
            if (data.hashId == id)
            {
                return data;
            }
        }
		return null;
	}

}

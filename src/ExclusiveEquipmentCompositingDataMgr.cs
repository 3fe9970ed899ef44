/*
 * Holds the crafting recipe table for exclusive equipment. ExclusiveEquipmentCompositingData is
 * one serializable row: the item, the battler ids that may equip it, and four suffix groups (_1_2
 * to _4_5) of parallel material id, name and count lists. The manager is a ScriptableObject asset
 * loaded from Resources by name on first access to Instance and cached in a static field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
//专属装备配方
public class ExclusiveEquipmentCompositingData
{
    public int ver;
    public int hashId;

    public int itemId;
    public string itemName = string.Empty;
    public string pkmName = string.Empty;
    public List<int> pkmIdList;//可装备精灵

    public List<int> materialIdList_1_2;//以下为材料||1.0={id}||1.0={name}||1.0={count}|
    public List<string> materialNameList_1_2;
    public List<int> materialCountList_1_2;

    public List<int> materialIdList_2_3;
    public List<string> materialNameList_2_3;
    public List<int> materialCountList_2_3;

    public List<int> materialIdList_3_4;
    public List<string> materialNameList_3_4;
    public List<int> materialCountList_3_4;

    public List<int> materialIdList_4_5;
    public List<string> materialNameList_4_5;
    public List<int> materialCountList_4_5;

}
/// <summary>
/// 专属装备合成数据
/// </summary>
public class ExclusiveEquipmentCompositingDataMgr : ScriptableObject
{
    private static ExclusiveEquipmentCompositingDataMgr _instance;
    public static ExclusiveEquipmentCompositingDataMgr Instance
    {
        get
        {
            // Resources.Load returns null when no asset of that name and type is found; a null
            // result is not cached, so each access tries again.
            if (_instance == null)
            {
                _instance = Resources.Load<ExclusiveEquipmentCompositingDataMgr>("ExclusiveEquipmentCompositingDataMgr");
            }
            return _instance;
        }
    }

    public List<ExclusiveEquipmentCompositingData> database;//装备合成数据库

    public List<ExclusiveEquipmentCompositingData> GetDataBase()
    {
        return database;
    }

    public List<int> GetItemIdList()
    {
        List<int> itemIdList = new List<int>();
        // Keeps database order and any duplicates, one id per row.
        for (int i = 0; i < database.Count; i++)
        {
            itemIdList.Add(database[i].itemId);
        }
        return itemIdList;
    }
}

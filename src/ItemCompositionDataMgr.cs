/*
 * Serves crafting recipes from an ItemCompositionMgr asset to UI code. Most methods return lists
 * or arrays parallel to the recipe list; there is also a grouping of products by type and a
 * single-recipe lookup. InitList must run first: it replaces the serialized list with the asset's
 * own List instance, so a change made through either one shows in both. Item IDs are resolved
 * through ItemManager into their database records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具合成数据管理器，从其内部的数据源获取内容
/// </summary>
public class ItemCompositionDataMgr: MonoSingleton<ItemCompositionDataMgr> 
{
     /// <summary>
     /// Source asset read by InitList.
     /// </summary>
     [SerializeField] private ItemCompositionMgr mgr;//道具合成管理器
    [SerializeField] private List<ItemCompositonInData> list = new List<ItemCompositonInData>();//数据集合

	public void InitList() {
		list = mgr.GetData ();
	}
    /// <summary>
    /// 提供成功品ID
    /// </summary>
    /// <returns></returns>
    public List<ItemDataInDB> GetItemComData() {
        // Every Get* list or array but GetItems is index-aligned with list: entry i describes recipe i.
        List<ItemDataInDB> itemDB = new List<ItemDataInDB>();
        for (int i=0; i<list.Count; i++) {
            // Each ID must resolve in ItemManager, because .database is read from the result without a
            // null check.
            itemDB.Add(MonoSingleton<ItemManager>.Instance.GetItem(list[i].SuccessItemID).database);
        }
        return itemDB;
    }
    /// <summary>
    /// 奖励材料1
    /// </summary>
    /// <returns></returns>
    public List<ItemDataInDB> GetItemMaterialsData1()
    {
        List<ItemDataInDB> materials = new List<ItemDataInDB>();
        for (int i = 0; i < list.Count; i++)
        {
            // Entry i is the database record of recipe i's first material; its quantity is at the
            // same index of GetMaterialsAmount.
            materials.Add(MonoSingleton<ItemManager>.Instance.GetItem(list[i].ItemID1).database);
        }
    
        return materials;
    }
    /// <summary>
    /// 奖励材料2
    /// </summary>
    /// <returns></returns>
    public List<ItemDataInDB> GetItemMaterialsData2()
    {
        List<ItemDataInDB> materials = new List<ItemDataInDB>();
        for (int i = 0; i < list.Count; i++)
        {
            // Entry i is recipe i's second material; its quantity is at the same index of
            // GetMaterialsAmount2.
            materials.Add(MonoSingleton<ItemManager>.Instance.GetItem(list[i].ItemId2).database);
        }
        return materials;
    }
    /// <summary>
    /// 材料数量1
    /// </summary>
    /// <returns></returns>
    public int[] GetMaterialsAmount()
    {


        Debug.Log("list: " + list.Count);
        // The length equals the recipe count, so an empty recipe list gives an empty array.
        int[] counts = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            counts[i] = list[i].ItemCount1;
        }
        return counts;
    }
    /// <summary>
    /// 材料数量2
    /// </summary>
    /// <returns></returns>
    public int[] GetMaterialsAmount2()
    {

        Debug.Log("list: " + list.Count);
        int[] counts = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            counts[i] = list[i].ItemCount2;
        }
        return counts;
    }
    /// <summary>
    /// 提供成功品数量
    /// </summary>
    /// <returns></returns>
    public int[] GetAmount() {
        int[] amounts = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            amounts[i] = list[i].amount;
        }
        return amounts;
    }
    /// <summary>
    /// 开启条件类型
    /// </summary>
    /// <returns></returns>
    public int[] GetOpenConditionsType() {
        // Values follow the recipe row's convention: 1 level, 2 money, 3 equipment, 4 item, with 4
        // as the default.
        int[] types = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            types[i] = list[i].OpenConditionsType;
        }
        return types;
    }
    /// <summary>
    /// 开启条件材料
    /// </summary>
    /// <returns></returns>
    public string[] GetOpenConditionsMatreials()
    {
        string[] materials = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            materials[i] = list[i].OpenConditionsMaterials;
        }
        return materials;
    }
    /// <summary>
    /// 分类物品
    /// </summary>
    /// <returns></returns>
    public List<List<ItemData>> GetItems()
    {
        // The outer list always has 8 entries. Entry i holds the products whose item type value is
        // i+1, in recipe order, so a type-3 product lands at index 2 and types outside 1 to 8 are
        // dropped.
        List<List<ItemData>> itemsByType = new List<List<ItemData>>();//一级列表
        List<ItemData> itemDatas = new List<ItemData>();//二级列表
        for (int i = 0; i < list.Count; i++) {
            // Only the product ID and the amount are copied into each item.
            ItemData itemData = new ItemData();
            itemData.hashId = list[i].SuccessItemID;
            itemData.amount = list[i].amount;
            itemDatas.Add(itemData);
        }
        for (int i = 0; i < 8; i++) {
            List<ItemData> items = new List<ItemData>();
            for (int j = 0; j < itemDatas.Count; j++) {
                if ((int)itemDatas[j].GetItemType() == i + 1) {
                    items.Add(itemDatas[j]);
                }
            }
            itemsByType.Add(items);
        }
        return itemsByType;
    }
	public ItemCompositonInData GetInData(int itemID) {
		// Copies the first recipe whose product ID matches into a new object, so callers do not
		// change the stored recipe; the name fields are not copied and stay empty. With no match
		// it returns a default object (SuccessItemID 0, Successrate 100, OpenConditionsType 4)
		// instead of null.
		ItemCompositonInData itemCompositonData = new ItemCompositonInData ();
		for (int i = 0; i < list.Count; i++) {
            if (list[i].SuccessItemID == itemID)
            {
                itemCompositonData.SuccessItemID = list[i].SuccessItemID;
                itemCompositonData.Successrate = list[i].Successrate;
                itemCompositonData.amount = list[i].amount;
                itemCompositonData.OpenConditionsType = list[i].OpenConditionsType;
                itemCompositonData.OpenConditionsMaterials = list[i].OpenConditionsMaterials;
                itemCompositonData.ItemID1 = list[i].ItemID1;
                itemCompositonData.ItemId2 = list[i].ItemId2;
                itemCompositonData.ItemId3 = list[i].ItemId3;
                itemCompositonData.ItemCount1 = list[i].ItemCount1;
                itemCompositonData.ItemCount2 = list[i].ItemCount2;
                itemCompositonData.ItemCount3 = list[i].ItemCount3;
                itemCompositonData.addedItem = list[i].addedItem;
                itemCompositonData.addedProbability = list[i].addedProbability;
                Debug.Log("获得配方数据");
                return itemCompositonData;
            }
            
		}
		Debug.Log ("查找配方结束");
        return itemCompositonData;
    }
    /// <summary>
    /// 附加物
    /// </summary>
    /// <returns></returns>
    public int[] GetAdded()
    {
        int[] addedItems = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            addedItems[i] = list[i].addedItem;
        }
        return addedItems;
    }
    /// <summary>
    /// 附加概率
    /// </summary>
    /// <returns></returns>
    public float[] GetAddedProbability()
    {
        float[] probabilities = new float[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            probabilities[i] = list[i].addedProbability;
        }
        return probabilities;
    }
}

/*
 * Holds the crafting recipe table as a ScriptableObject asset and defines the serializable recipe
 * row. Each row has a product with its amount and success rate, an unlock condition, up to three
 * materials with counts, and an extra item with its probability.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCompositionMgr : ScriptableObject
{
    private ItemCompositionMgr mgr;
    [SerializeField] private List<ItemCompositonInData> datalist;

    /// <summary>
    /// Returns the serialized list itself, not a copy.
    /// </summary>
    public List<ItemCompositonInData> GetData() {
        return datalist;
    }
}
/// <summary>
/// 道具合成数据
/// </summary>
[System.Serializable]
public class ItemCompositonInData {
    public int SuccessItemID;//成功品ID
	    public float Successrate = 100;//成功率，先搁着，缺乏配套系统
	    public string SuccessItemName = string.Empty;//成功品名称
	    public int amount;//提供数量
	    
	    public int OpenConditionsType = 4;//开启条件类型 自建 1.级别要求 2.钞票要求 3.装备 4.道具
	    public string OpenConditionsMaterials = string.Empty;//开启条件具体，用道具名还是id
    
	    public int ItemID1;//道具1id
	    public int ItemCount1;//道具1数量
	    public string ItemName1 = string.Empty;//道具1名称

	    public int ItemId2;//道具2
	    public int ItemCount2;//道具2数量
	    public string ItemName2 = string.Empty;//道具2名称
	    public int ItemId3;
	    public int ItemCount3;
		public string itemName3 = string.Empty;
    public int addedItem;
    public float addedProbability;
}

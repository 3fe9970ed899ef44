/*
 * Sorts ItemData entries by ascending hashId, so 3 comes before 7.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 用HashID升顺位序来排列物品。
public class SortItemData : IComparer<ItemData>
{  
    public int Compare(ItemData x, ItemData y)
    {
        return x.hashId.CompareTo(y.hashId);
    }
}

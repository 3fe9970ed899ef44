/*
 * Keeps a registry of the Item components found under this object and answers lookups on it by
 * hashId, by item type, by subclass or by a list of ids, and collects the icon names of a set of
 * items. ApplyUsingInBattle looks an item up by id and lets that item act on the given battler.
 * The static id lists group item kinds for callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager : MonoSingleton<ItemManager>
{
    //这个类标签虽然没有用上，这里也有数据库，也是在区域一开始就生成，但是这个没有title，所以只有一个数据库
    private List<Item> database = new List<Item>();

    public static List<int> AddHpItem = new List<int>()
    {
        (int)Items.AddHp1,
        (int)Items.AddHp2,
        (int)Items.AddHp3,
        (int)Items.AddHp4,
    };

    public static List<int> AddPPItem = new List<int>()
    {
        (int)Items.AddPP1,
        (int)Items.AddPP2,
        (int)Items.AddPP3,
    };

    public static List<int> removeAbnormalItem = new List<int>()
    {
        (int)Items.Antidote,
        (int)Items.BlunBall,
        (int)Items.FiremanSuit,
        (int)Items.MouldSuit,
        (int)Items.ParaFree,
        (int)Items.FixIt,
    };

    void Awake()
    {
        database.Clear();
        // GetComponentsInChildren without includeInactive returns only components on active
        // objects, so items under inactive children are left out of the registry.
        database.AddRange(GetComponentsInChildren<Item>());
    }

    /// <summary>
    /// Linear search. When hashIds repeat, the first item in child order wins, and an unknown id
    /// gives null.
    /// </summary>
    public Item GetItem(int id)
    {
        foreach (var item in database)
        {
            if (item.hashId == id)
            {
                return item;
            }
        }

        return null;
    }

    public List<Item> GetItems(ItemType type)
    {
        List<Item> list = new List<Item>();

        foreach (var item in database)
        {
            if (item.itemType == type)
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// The items of one kind (an Item subclass), in the registry's order.
    /// </summary>
    public List<T> GetItems<T>() where T : Item
    {
        List<T> list = new List<T>();
        foreach (Item item in database)
        {
            if (item is T)
            {
                list.Add((T)item);
            }
        }
        return list;
    }

    /// <summary>
    /// Ids with no item are skipped silently, so the result can be shorter than ids. Order follows
    /// ids, and a repeated id repeats its item.
    /// </summary>
    public List<Item> GetItems(List<int> ids)
    {
        List<Item> list = new List<Item>();

        Item item = null;

        for (int j = 0, j2 = ids.Count; j < j2; j++)
        {
            item = this.GetItem(ids[j]);

            if (item != null)
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns distinct, non-empty icon names in first-seen order; icons "a", "", "b", "a" yield
    /// ["a", "b"].
    /// </summary>
    public List<string> GetItemIconAssetNames(List<Item> list)
    {
        List<string> iconNames = new List<string>();

        string icon = string.Empty;

        for (int j = 0, j2 = list.Count; j < j2; j++)
        {
            icon = list[j].icon;

            if (!string.IsNullOrEmpty(icon) && !iconNames.Contains(icon))
            {
                iconNames.Add(icon);
            }
        }

        return iconNames;
    }

    public List<string> GetItemIconAssetNames(ItemType type)
    {
        return this.GetItemIconAssetNames(this.GetItems(type));
    }

    /// <summary>
    /// Unlike the overload above, this keeps duplicates and logs and skips missing items, so its
    /// result can be longer than the distinct icons.
    /// </summary>
    public List<string> GetItemIconAssetNames(List<ItemData> list)
    {
        List<string> iconNames = new List<string>();

        for (int j = 0, j2 = list.Count; j < j2; j++)
        {
            Item item = list[j].Get();

            if (item != null)
            {
                iconNames.Add(item.icon);
            }
            else
            {
                Debug.LogError("[Error] 找不到物品的固定信息？hashId = " + list[j].hashId);
            }
        }

        return iconNames;
    }

    /// <summary>
    /// Returns false and does nothing when no item has that id.
    /// </summary>
    public bool ApplyUsingInBattle(int itemId, BattlePkm bp)
    {
        Item item = this.GetItem(itemId);

        if (item != null)
        {
            item.ApplyUsingInBattle(bp);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Does the same lookup for the LBattlePkm battler type; the result tells whether the item was
    /// found.
    /// </summary>
    public bool ApplyUsingInBattle(int itemId, LBattlePkm bp)
    {
        Item item = this.GetItem(itemId);

        if (item != null)
        {
            item.ApplyUsingInBattle(bp);
        }

        return item != null;
    }
}

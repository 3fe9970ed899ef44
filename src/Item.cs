using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// One kind of item: its fixed data (database) and what using it does. The items live as
/// components under ItemManager's object; the kind of each is its subclass.
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// The table that the items are built from (Resources/ItemDataMgr.json).
    /// </summary>
    public const string TableName = "ItemDataMgr";

    public ItemDataInDB database;

    public int hashId
    {
        get { return database.hashId; }
    }

    public ItemType itemType
    {
        get { return database.itemType; }
    }

    public string icon
    {
        get { return database.icon; }
    }

    public string GetName()
    {
        return database.GetName();
    }

    public string GetDesc()
    {
        return database.GetDesc();
    }

    /// <summary>
    /// Using the item from the backpack. Kinds with an effect there override this; the others
    /// have none.
    /// </summary>
    public virtual void ApplyUsingInPanel(int useAmount)
    {
        Debug.Log("[Item] " + hashId + " has no use in the backpack");
    }

    /// <summary>
    /// Using the item on a creature in battle. Kinds with an effect there override this.
    /// </summary>
    public virtual void ApplyUsingInBattle(BattlePkm bp)
    {
        Debug.Log("[Item] " + hashId + " has no use in battle");
    }

    public virtual void ApplyUsingInBattle(LBattlePkm bp)
    {
        Debug.Log("[Item] " + hashId + " has no use in battle");
    }

    /// <summary>
    /// Using the item right after it was bought in the mall. Kinds with such a use override this.
    /// </summary>
    public virtual void ApplyUsingByMallPanel()
    {
        Debug.Log("[Item] " + hashId + " has no use in the mall");
    }

    /// <summary>
    /// Whether the item id is one of the group's ids (ItemManager.AddHpItem, AddPPItem, ...).
    /// </summary>
    public static bool CheckItemType(int itemId, List<int> group)
    {
        return group != null && group.Contains(itemId);
    }

    /// <summary>
    /// The backpack's items that a battle offers, with their icon names in the same order: the
    /// capture balls (catchItems) or the recovery items (the HP, PP and abnormal-state groups).
    /// Only items held at least once are listed.
    /// </summary>
    public static void GetItemsInBattle(bool catchItems, out List<ItemData> items, out List<string> icons)
    {
        items = new List<ItemData>();
        List<ItemData> bag = DataManager.I.currData.GetItems(catchItems ? ItemType.Ball : ItemType.Medicine);
        for (int i = 0; i < bag.Count; i++)
        {
            ItemData data = bag[i];
            if (data.amount <= 0 || data.Get() == null)
            {
                continue;
            }
            if (catchItems || CheckItemType(data.hashId, ItemManager.AddHpItem) || CheckItemType(data.hashId, ItemManager.AddPPItem)
                || CheckItemType(data.hashId, ItemManager.removeAbnormalItem))
            {
                items.Add(data);
            }
        }
        icons = MonoSingleton<ItemManager>.Instance.GetItemIconAssetNames(items);
    }

    /// <summary>
    /// Builds the items of the table as children of parent, one object a row named after its id,
    /// carrying the component of the row's kind (an Item subclass; Item when it has none) with the
    /// row as its database and the row's other values in its fields (expScale, hp, toRemove ...).
    /// Build them before ItemManager is added to parent: its Awake collects them.
    /// </summary>
    public static List<Item> CreateAll(Transform parent)
    {
        List<Item> list = new List<Item>();
        TextAsset table = Resources.Load<TextAsset>(TableName);
        if (table == null || string.IsNullOrEmpty(table.text))
        {
            Debug.LogError("[Item] item table " + TableName + " not found");
            return list;
        }
        foreach (JToken row in (JArray)JObject.Parse(table.text)["database"])
        {
            string kind = (string)row["kind"];
            Type type = string.IsNullOrEmpty(kind) ? typeof(Item) : typeof(Item).Assembly.GetType(kind);
            if (type == null || !typeof(Item).IsAssignableFrom(type))
            {
                // The item can still be found, named and shown; it only has no use.
                Debug.LogWarning("[Item] unknown item kind " + kind + " for " + row["hashId"]);
                type = typeof(Item);
            }
            GameObject go = new GameObject(row["hashId"].ToString());
            go.transform.SetParent(parent, false);
            Item item = (Item)go.AddComponent(type);
            string json = row.ToString();
            JsonUtility.FromJsonOverwrite(json, item);
            item.database = JsonUtility.FromJson<ItemDataInDB>(json);
            list.Add(item);
        }
        return list;
    }
}

using System.Collections.Generic;

public static class ItemManagerExtends
{
    /// <summary>
    /// The items of one kind (an Item subclass), in the registry's order.
    /// </summary>
    public static List<T> GetItems<T>(this ItemManager mgr) where T : Item
    {
        List<T> list = new List<T>();
        foreach (Item item in mgr.GetComponentsInChildren<Item>())
        {
            T t = item as T;
            if (t != null)
            {
                list.Add(t);
            }
        }
        return list;
    }
}

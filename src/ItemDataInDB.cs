using System;

/// <summary>
/// One row of the item table (Resources/ItemDataMgr.json): the fixed data of an item kind. The
/// name and description are text keys.
/// </summary>
[Serializable]
public class ItemDataInDB
{
    public int hashId;

    public ItemType itemType;

    public string icon;

    public string name;

    public string desc;

    public string GetName()
    {
        return Localization.Get(name);
    }

    public string GetDesc()
    {
        return Localization.Get(desc);
    }
}

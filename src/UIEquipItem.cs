using UnityEngine;

/// <summary>
/// One row of Panel_Equip's list: a held item in the bag, its icon, name and text, the creature
/// holding it, and the equip and unload buttons (children of the row).
/// </summary>
public class UIEquipItem : MonoBehaviour
{
    public UITexture icon;
    public UILabel equipname;
    public UILabel equipdescript;
    public UILabel equippokemonname;
    public GameObject equip;
    public GameObject unload;
    /// <summary>The holder's index in the party (groupType 0) or storage (1); -1 for none.</summary>
    public int pokemonindex = -1;
    public int groupType = -1;

    /// <summary>
    /// Shows the item's icon, loaded into Panel_Equip's icon group.
    /// </summary>
    public void UpdatePanel(int hashId)
    {
        Item item = hashId > 0 ? MonoSingleton<ItemManager>.Instance.GetItem(hashId) : null;
        icon.mainTexture = item == null ? null : ResourceMgr<Texture, TextureManager>.Instance.Get2(item.database.icon, Panel_Equip.ItemIconGroup);
    }

    public void Release()
    {
        icon.mainTexture = null;
    }
}

using UnityEngine;

/// <summary>
/// The LAN battle's item list: a row's use button (UIItemNode) hands its item here; it acts on the
/// player's creature in the LAN battle, and one is taken from the bag.
/// </summary>
public class UILanSystem : UISingleton<UILanSystem>
{
    public LBattlePkm current;

    public void UseItem(UIItemNode node)
    {
        GameData data = DataManager.I.currData;
        if (current == null || !data.HasItem(node.id))
        {
            return;
        }
        if (MonoSingleton<ItemManager>.Instance.ApplyUsingInBattle(node.id, current))
        {
            data.UpdateItemAmount(node.id, -1);
        }
    }
}

using UnityEngine;

/// <summary>
/// One row of Panel_EquipmentList: a piece of exclusive gear the creature can bind; a click
/// opens it in Panel_ExclusiveEquipment to equip.
/// </summary>
public class UIEquipListItem : MonoBehaviour
{
    [SerializeField] private UISprite spIcon;
    [SerializeField] private UILabel labName;
    [SerializeField] private UILabel labLv;

    private ItemData data;
    private PokemonData pkmData;

    public void SetEquip(ItemData item, PokemonData pd)
    {
        data = item;
        pkmData = pd;
        Item it = item.Get();
        spIcon.spriteName = it.database.icon;
        labName.text = it.GetName();
        labLv.text = item.lv.ToString();
    }

    void OnClick()
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment, go =>
        {
            Panel_ExclusiveEquipment.Instance.pkmData = pkmData;
            Panel_ExclusiveEquipment.Instance.UpdateInfomation(data, true);
            Panel_EquipmentList.Instance.gameObject.SetActive(false);
        });
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The backpack's creature picker: lists the party, hands the clicked creature to the pending use,
/// spends the amount that use leaves in count (one unless it sets it to zero) and shows its tip.
/// </summary>
public class Panel_Backpack_SelectPanel : MonoBehaviour, ICount
{
    /// <summary>Gold that a gold machine gives per level of the creature, times its scale.</summary>
    public const int GoldPerLevel = 10;

    public static Panel_Backpack_SelectPanel Instance { get; private set; }

    public GameObject root;
    [SerializeField]
    private GameObject grid;
    [SerializeField]
    private GameObject btnClose;

    public int count { get; set; }

    /// <summary>The creature picked last; UseMachine applies to it.</summary>
    public PokemonData picked { get; private set; }

    private Func<PokemonData, ICount, string> onSelect;

    void Awake()
    {
        Instance = this;
        root.SetActive(false);
        UIEventListener.Get(btnClose).onClick = go => root.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// One row a party creature (named pkm0, pkm1, ...); a click picks it.
    /// </summary>
    public void ShowSelectPokemonPanel(Func<PokemonData, ICount, string> select)
    {
        onSelect = select;
        picked = null;
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
        List<PokemonData> party = DataManager.I.currData.pokemons;
        for (int i = 0; i < party.Count; i++)
        {
            PokemonData pd = party[i];
            UILabel row = NGUITools.AddChild<UILabel>(grid);
            row.gameObject.name = "pkm" + i;
            row.text = pd.GetName();
            UIEventListener.Get(row.gameObject).onClick = go => Pick(pd);
        }
        root.SetActive(true);
    }

    private void Pick(PokemonData pd)
    {
        picked = pd;
        count = 1;
        root.SetActive(false);
        string tip = onSelect(pd, this);
        if (count > 0 && Panel_Backpack.Instance != null)
        {
            Panel_Backpack.Instance.Refresh(count);
        }
        if (!string.IsNullOrEmpty(tip))
        {
            MonoSingleton<GetAwardsManager>.Instance.SetMallTips(tip);
        }
    }

    /// <summary>
    /// CeleStone: the ability menu (loaded when not open), with the tips panel up, raises the picked
    /// creature's cap and shows it; it spends the stone and shows the tip itself.
    /// </summary>
    public void ShowSelectPokemonPanel4()
    {
        ShowSelectPokemonPanel((pd, c) =>
        {
            c.count = 0;
            DataManager.I.currData.isUseCeleStone = true;
            int index = DataManager.I.currData.pokemons.IndexOf(pd);
            Action<UIAbilityMenu> use = menu =>
            {
                UIAbilityMenu.SetCurrent(pd);
                menu.UseCeleStone(index);
                menu.UpdatePanel();
            };
            GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, awards =>
            {
                if (UISingleton<UIAbilityMenu>.Instance != null)
                {
                    use(UISingleton<UIAbilityMenu>.Instance);
                    return;
                }
                LoadResourceManager.Instance.LoadObject("UIAbilityMenu.unity3d", "UIAbilityMenu", go => use(go.GetComponent<UIAbilityMenu>()));
            });
            return null;
        });
    }

    /// <summary>
    /// Exclusive equipment from the backpack: the entry being used goes on the picked creature.
    /// </summary>
    public void ShowSelectPokemonPanel5()
    {
        Show(Panel_Backpack.Instance.current);
    }

    /// <summary>
    /// Puts the exclusive equipment on the picked creature; what it wore goes back to the list.
    /// </summary>
    public void Show(ItemData itemData)
    {
        ShowSelectPokemonPanel((pd, c) =>
        {
            c.count = 0;
            List<ItemData> list = DataManager.I.currData.equipItems;
            ItemData old = pd.UnEquipItem_equip();
            if (old != null)
            {
                list.Add(old);
            }
            list.Remove(itemData);
            pd.EquipItem_equip(itemData);
            return itemData.Get().GetName();
        });
    }

    /// <summary>
    /// Applies the machine to the picked creature by its kind, takes one from the bag and returns
    /// the tip (empty, and used false, when none is held): an exp machine adds (expScale - 1) and a
    /// learning machine expRateGet of the creature's current level span in exp; a struggle machine
    /// adds (struggleScale - 1) of its effort values within their caps; a gold machine gives
    /// GoldPerLevel gold a level times goldScale.
    /// </summary>
    public string UseMachine(Item item, ref bool used)
    {
        PokemonData pd = picked;
        GameData data = DataManager.I.currData;
        if (pd == null || !data.HasItem(item.hashId))
        {
            return string.Empty;
        }
        int span = PokemonData.GetLevelExp(pd.lv + 1) - PokemonData.GetLevelExp(pd.lv);
        switch (item)
        {
            case ExpMachine m:
                pd.AddExp(Mathf.RoundToInt(span * (m.expScale - 1f)));
                break;
            case LearnMachine m:
                pd.AddExp(Mathf.RoundToInt(span * m.expRateGet));
                break;
            case StruggleMachine m:
                pd.struggling.AddStruggling(pd.struggling.Scale(m.struggleScale - 1f));
                break;
            case GoldMachine m:
                GameDataUtil.ChangeGold(Mathf.RoundToInt(pd.lv * GoldPerLevel * m.goldScale));
                break;
            default:
                return string.Empty;
        }
        data.UpdateItemAmount(item.hashId, -1);
        used = true;
        if (Panel_Backpack.Instance != null)
        {
            Panel_Backpack.Instance.Refresh();
        }
        return pd.GetName() + " " + item.GetName();
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ability menu's nature picker: one block per nature (PokemonData.TemperCount, listed in
/// Resources/UITemperBlock.json); picking another nature spends a temper item and gives it to the
/// menu's creature.
/// </summary>
public class UITemperBlock : MonoSingleton<UITemperBlock>
{
    [SerializeField] private GameObject root;
    [SerializeField] private List<UILabel> blocks = new List<UILabel>();
    [SerializeField] private GameObject btnClose;

    void Awake()
    {
        root.SetActive(false);
        for (int i = 0; i < blocks.Count; i++)
        {
            blocks[i].text = PokemonData.GetTemperName(i);
            UIEventListener.Get(blocks[i].gameObject).onClick = Pick;
        }
        UIEventListener.Get(btnClose).onClick = go => root.SetActive(false);
    }

    public void Open()
    {
        root.SetActive(true);
    }

    private void Pick(GameObject go)
    {
        int temper = blocks.FindIndex(b => b.gameObject == go);
        PokemonData pd = UIAbilityMenu.current;
        ItemData item = DataManager.I.currData.GetTemperItem();
        if (pd == null || item == null || temper == pd.temper)
        {
            return;
        }
        DataManager.I.currData.UpdateItemAmount(item.hashId, -1);
        pd.temper = temper;
        root.SetActive(false);
        UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
    }
}

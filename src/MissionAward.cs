using System;
using UnityEngine;

/// <summary>
/// One kind of mission award: an item, gold, diamonds or a creature (id at level lv), with the
/// icon and name key shown for it. TryGet and TryGetNoShowAward grant amount of it.
/// </summary>
[Serializable]
public class MissionAward
{
    public enum Kind
    {
        Item = 0,
        Gold,
        Diamond,
        Pokemon,
    }

    public int hashId;
    public Kind kind;
    /// <summary>The item or creature id.</summary>
    public int id;
    /// <summary>A creature award's level.</summary>
    public int lv = 1;
    public string icon;
    public string nameKey;

    /// <summary>Grants the award and shows it in the award tips.</summary>
    public bool TryGet(int amount)
    {
        if (!TryGetNoShowAward(amount))
        {
            return false;
        }
        MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(amount, icon, Localization.Get(nameKey));
        return true;
    }

    /// <summary>Grants the award; false when it can't be taken (a debit larger than what is held).</summary>
    public bool TryGetNoShowAward(int amount)
    {
        switch (kind)
        {
            case Kind.Item:
                return DataManager.I.currData.UpdateItemAmount(id, amount);
            case Kind.Gold:
                return GameDataUtil.ChangeGold(amount);
            case Kind.Diamond:
                return GameDataUtil.ChangeDiamond(amount);
            case Kind.Pokemon:
                // Into the party while it has room, then into storage.
                GameData gd = DataManager.I.currData;
                for (int i = 0; i < amount; i++)
                {
                    (gd.IsFullPokemonInBag() ? gd.store : gd.pokemons).Add(PokemonData.Create(id, lv));
                }
                return true;
        }
        return false;
    }
}

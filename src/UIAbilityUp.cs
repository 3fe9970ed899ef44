using UnityEngine;

/// <summary>
/// Feeds an ability fruit to the ability menu's creature: the individual value of the stat picked
/// in the menu (UIAbilityMenu.selected) rises by 1 to MaxGain, up to its cap of 31 + celeMaxSize,
/// and the result pop-up shows the change.
/// </summary>
public class UIAbilityUp : MonoSingleton<UIAbilityUp>
{
    public const int MaxGain = 3;

    public void Open()
    {
        PokemonAbility iv = UIAbilityMenu.current.individual;
        int index = UIAbilityMenu.selected;
        int old = iv.GetAbilityParam(index);
        int cap = PokemonAbility.IndividualMax + iv.celeMaxSize;
        if (old >= cap || !DataManager.I.currData.UpdateItemAmount(UIAbilityMenu.abilityFruitId, -1))
        {
            return;
        }
        iv.SetAbilityParam(index, Mathf.Min(cap, old + Random.Range(1, MaxGain + 1)));
        MonoSingleton<UIAbilityResult>.Instance.Open(old, iv.GetAbilityParam(index));
    }
}

/*
 * Listens for the MOE_SET_AREA event from Awake until OnDestroy, and checks whether six listed
 * hash IDs all appear among the current data's GetPokemons result and store list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SoilChallange : MonoBehaviour
{
    private void Awake()
    {
        EventManager.AddEventListener("MOE_SET_AREA",
            new EventHandler<InfoEventArgs>(HandleAfterSetArea));
    }

    private void OnDestroy()
    {
        EventManager.RemoveEventListener("MOE_SET_AREA",
            new EventHandler<InfoEventArgs>(HandleAfterSetArea));
    }

    private void HandleAfterSetArea(object sender, InfoEventArgs info)
    {
    }

    private bool CanChallange()
    {
        int matchCount = 0;
        var pokemons = new List<PokemonData>();
        // Both sources are merged so a match counts wherever the Pokémon is kept.
        pokemons.AddRange(DataManager.I.currData.GetPokemons());
        pokemons.AddRange(DataManager.I.currData.store);
        var checkedPokemon = new List<int>{10070, 10071, 10072, 10073, 10089, 10108};
        for (int i = 0; i < checkedPokemon.Count; i++)
        {
            for (int j = 0; j < pokemons.Count; j++)
            {
                if (checkedPokemon[i] == pokemons[j].hashId)
                {
                    matchCount++;
                    // The break counts each listed ID at most once, even when several Pokémon
                    // share it.
                    break;
                }
            }
        }
        // So six means every listed ID was found; five found with one duplicated still gives
        // false.
        return matchCount == 6;
    }
    
}

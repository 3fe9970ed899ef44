/*
 * Orders PokemonDataInDB entries by hashId, smallest first, when passed to a sort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HashIdLowToHighSort : IComparer<PokemonDataInDB>
{
    public int Compare(PokemonDataInDB x, PokemonDataInDB y)
    {
        return x.hashId.CompareTo(y.hashId);
    }
}

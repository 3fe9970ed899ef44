using System;

/// <summary>
/// 礼包表的一行: the gift pack's id, up to eight items with their amounts and up to four creatures
/// (0 for an empty slot).
/// </summary>
[Serializable]
public class ativeIndata
{
    public int GiftID;
    public int ItemID1;
    public int ItemID2;
    public int ItemID3;
    public int ItemID4;
    public int ItemID5;
    public int ItemID6;
    public int ItemID7;
    public int ItemID8;
    public int itemAmount1;
    public int itemAmount2;
    public int itemAmount3;
    public int itemAmount4;
    public int itemAmount5;
    public int itemAmount6;
    public int itemAmount7;
    public int itemAmount8;
    public int PokemonID1;
    public int PokemonID2;
    public int PokemonID3;
    public int PokemonID4;
}

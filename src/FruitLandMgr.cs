using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's farm plots: the plot on the player's tile from FruitLandDataMgr's table
/// (Resources/FruitLandDataMgr.json), its state kept in the save (GameData.fruitLands).
/// </summary>
public static class FruitLandMgr
{
    private static FruitLandDataMgr table;

    /// <summary>
    /// The plot the player stands on (made from the table the first time); false and null when
    /// there is none.
    /// </summary>
    public static bool FindFruitLandData(out FruitLandData data)
    {
        data = null;
        if (table == null)
        {
            table = Resources.Load<FruitLandDataMgr>("FruitLandDataMgr");
        }
        PlayerControl player = PlayerControl.Instance;
        TransferManager transfer = TransferManager.Instance;
        FruitLandDataInDB db = table == null || player == null ? null
            : table.GetFruitLandDataInDB(player.tX, player.tY, transfer.currMapArea, transfer.currGameArea);
        if (db == null)
        {
            return false;
        }
        List<FruitLandData> lands = DataManager.I.currData.fruitLands;
        data = lands.Find(l => l.hashId == db.hashId);
        if (data == null)
        {
            data = db.MakeFruitLandData();
            lands.Add(data);
        }
        return true;
    }

    /// <summary>
    /// Calls back once the plots are up to date; they live in the save, so no network error can
    /// occur.
    /// </summary>
    public static void OnUpdate(Action<bool> onUpdated)
    {
        if (onUpdated != null)
        {
            onUpdated(false);
        }
    }
}

using System;

/// <summary>
/// One farm plot of the table (Resources/FruitLandDataMgr.json): its tile, map and area (as int
/// values of MapAreaType and GameAreaType), and the state it starts in.
/// </summary>
[Serializable]
public class FruitLandDataInDB
{
    public int hashId;
    public int x;
    public int y;
    public int mapType;
    public int areaType;
    public bool unlocked;
    public int humidity;

    public FruitLandData MakeFruitLandData()
    {
        return new FruitLandData { hashId = hashId, unlocked = unlocked, humidity = humidity };
    }
}

using System;

/// <summary>
/// One seed of the farm table (Resources/FruitLandDataMgr.json).
/// </summary>
[Serializable]
public class SeedDataInDB
{
    public int hashId;
}

using System;

/// <summary>
/// One auto-harvest setting of the farm table (Resources/FruitLandDataMgr.json).
/// </summary>
[Serializable]
public class AutoPickUpInDB
{
    public int hashId;
}

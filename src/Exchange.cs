using System;

/// <summary>
/// One exchange of the farm table (Resources/FruitLandDataMgr.json).
/// </summary>
[Serializable]
public class Exchange
{
    public int hashId;
}

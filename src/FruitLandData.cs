using System;

/// <summary>
/// The player's state of one farm plot (kept in the save).
/// </summary>
[Serializable]
public class FruitLandData
{
    public int hashId;
    public bool unlocked;
    public int humidity;
}

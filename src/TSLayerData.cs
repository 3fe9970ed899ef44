using System;

/// <summary>
/// The player's state in the space-time tower, kept in the save: the floor stood on (0 outside),
/// the highest floor reached, the revives used this visit, and whether the floor is cleared.
/// </summary>
[Serializable]
public class TSLayerData
{
    public int inLayer;

    public int maxLayer;

    public int reviveTimes;

    public int lockState;

    public bool IsCleaned()
    {
        return lockState == TSLayerDataMgr.Clean;
    }
}

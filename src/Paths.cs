using UnityEngine;

/// <summary>
/// Where the game keeps its files: saves under the persistent data folder, asset bundles under
/// the streaming assets folder (as a URL for WWW).
/// </summary>
public static class Paths
{
    public static string savePath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public static string loadPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}

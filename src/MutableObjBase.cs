using System;

/// <summary>
/// A map object whose state is saved (ItemLoadData by idInArea): a pickup that gives itemId, a
/// blocking object, or a task object that starts a mission when stepped on.
/// </summary>
[Serializable]
public class MutableObjBase
{
    public int idInArea;
    public string objName;
    public MutObjType mType;
    public int defX;
    public int defY;
    /// <summary>Stops roles from entering its tile.</summary>
    public bool block;
    /// <summary>The item picked up on its tile (0: none; on a task object, its mission's item), and how many.</summary>
    public int itemId;
    public int itemCount = 1;
    /// <summary>The mission step that shows it as it becomes in progress (0: shown by a script's call).</summary>
    public int missionId;
}

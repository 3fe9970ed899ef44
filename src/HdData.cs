using System;

/// <summary>
/// An id and value pair of an NPC's extended data: a gift (item id, amount) or an after-quest
/// dialog (mission id, dialog id).
/// </summary>
[Serializable]
public class HdData
{
    public int hdID;
    public int hdDat;
}

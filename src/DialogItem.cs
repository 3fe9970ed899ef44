using System;
using UnityEngine;

/// <summary>
/// One line of a dialog: who speaks (name key and portrait), on which side, and the text key.
/// #1# and #2# in a text stand for the player's and the rival's names.
/// </summary>
[Serializable]
public class DialogItem
{
    public bool left = true;
    public string nameKey = string.Empty;
    public string image = string.Empty;
    public string contentKey = string.Empty;

    public string GetImageName()
    {
        return image;
    }

    /// <summary>
    /// The portrait, once loaded into groupId by the texture manager; null otherwise.
    /// </summary>
    public Texture GetImage(int groupId)
    {
        return ResourceMgr<Texture, TextureManager>.Instance.Get2(image, groupId);
    }

    public string GetName()
    {
        return Fill(Localization.Get(nameKey));
    }

    public string GetNameWithColon()
    {
        return string.IsNullOrEmpty(nameKey) ? string.Empty : GetName() + ":";
    }

    public string GetContent()
    {
        return Fill(Localization.Get(contentKey));
    }

    private static string Fill(string s)
    {
        GameData gd = DataManager.I.currData;
        if (gd == null || s == null)
        {
            return s;
        }
        return s.Replace(NPCCData.playerNameMark, gd.playerName).Replace(NPCCData.rivalNameMark, gd.rivalName);
    }
}

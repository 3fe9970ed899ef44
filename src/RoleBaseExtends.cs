/*
 * Builds asset names from a role's object name and counts the tiles between two roles that share a
 * row or column.
 */
using UnityEngine;

public static class RoleBaseExtends
{
    public const string _image = "bust_";
    public const string _icon = "icon_";
    public const string _role = "Role_";
    public const string _npc = "NPC_";
    public const string _clone = "(Clone)";

    /// <summary>
    /// Strips the prefix and the clone suffix: "NPC_Guard(Clone)" becomes "Guard", so the icon is
    /// "icon_Guard" and the image is "bust_Guard".
    /// </summary>
    private static string GetRoleName(this RoleBase r)
    {
        return r.name.Replace(_npc, string.Empty).Replace(_clone, string.Empty);
    }

    public static string GetRoleIconName(this RoleBase r)
    {
        return _icon + r.GetRoleName();
    }

    public static string GetRoleImageName(this RoleBase r)
    {
        return _image + r.GetRoleName();
    }

    /// <summary>
    /// Calculates the relative number of grids.注意需要处于同一条线上才有正负之分。
    /// </summary>
    public static int DistanceTo(this RoleBase thisR, RoleBase otherR)
    {
        // Returns the number of tiles strictly between the two roles, the same from either side:
        // at tY 5 and 2 it is 2. It is 0 for the same role, for neighbours or for a shared tile,
        // and 0 with a warning when the roles share neither row nor column.
        if (thisR != otherR)
        {
            if (thisR.tX == otherR.tX)
            {
                // (thisR.tY - otherR.tY) > 0，代表otherR.tY低了，在下方。
                if (thisR.tY > otherR.tY)
                {
                    return thisR.tY - otherR.tY - 1;
                }
                else if (thisR.tY < otherR.tY)
                {
                    return otherR.tY - thisR.tY - 1;
                }
            }
            else if (thisR.tY == otherR.tY)
            {
                // (thisR.tX - otherR.tX) > 0，代表otherR.tX低了，在左侧。
                if (thisR.tX > otherR.tX)
                {
                    return thisR.tX - otherR.tX - 1;
                }
                else if (thisR.tX < otherR.tX)
                {
                    return otherR.tX - thisR.tX - 1;
                }
            }
            else
            {
                Debug.LogWarning("[Error] 角色" + thisR.name + "和角色" + otherR.name + "不在同一條線上");
            }
        }

        return 0;
    }
}

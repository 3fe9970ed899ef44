using System;
using System.Collections.Generic;

/// <summary>
/// A scripted path: legs walked in order. Roles keep their own place in it (RoleBase.mpCount,
/// counted in units), so a node is never changed by walking it.
/// </summary>
[Serializable]
public class MoveCtrlNode
{
    public List<MoveCtrlData> moveDatas = new List<MoveCtrlData>();

    public static RoleDir Opposite(RoleDir dir)
    {
        switch (dir)
        {
            case RoleDir.up: return RoleDir.down;
            case RoleDir.down: return RoleDir.up;
            case RoleDir.left: return RoleDir.right;
            case RoleDir.right: return RoleDir.left;
        }
        return dir;
    }

    /// <summary>The leg that holds the unit, or null past the end.</summary>
    public MoveCtrlData GetData(int unit)
    {
        foreach (MoveCtrlData d in moveDatas)
        {
            if (unit < d.Units)
                return d;
            unit -= d.Units;
        }
        return null;
    }

    /// <summary>
    /// The direction of a unit and whether it only turns the role; false past the end.
    /// </summary>
    public bool GetUnit(int unit, out RoleDir dir, out bool turnOnly)
    {
        MoveCtrlData d = GetData(unit);
        dir = d != null ? d.WalkDir : RoleDir.nullDir;
        turnOnly = d != null && d.step == 0;
        return d != null;
    }

    /// <summary>
    /// Turns the path into the way back: the legs in reverse order, each toward the opposite
    /// direction, so walking it returns a role to where the path began.
    /// </summary>
    public void Reverse()
    {
        moveDatas.Reverse();
        foreach (MoveCtrlData d in moveDatas)
            d.dir = Opposite(d.dir);
    }

    public MoveCtrlNode Clone()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        foreach (MoveCtrlData d in moveDatas)
            node.moveDatas.Add(d.Clone());
        return node;
    }
}

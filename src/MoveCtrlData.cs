using System;

/// <summary>
/// One leg of a scripted path: step tiles toward dir. A step of 0 only turns the role to dir; a
/// negative step walks back against dir. interval is the seconds per tile (0: the role's own pace).
/// </summary>
[Serializable]
public class MoveCtrlData
{
    public RoleDir dir;
    public int step;
    public float interval;

    public MoveCtrlData()
    {
    }

    public MoveCtrlData(RoleDir dir, int step, float interval = 0f)
    {
        this.dir = dir;
        this.step = step;
        this.interval = interval;
    }

    /// <summary>A turn-only leg counts one unit; a walking leg one unit a tile.</summary>
    public int Units
    {
        get { return step == 0 ? 1 : Math.Abs(step); }
    }

    /// <summary>The direction the role walks in (dir, or its opposite for a negative step).</summary>
    public RoleDir WalkDir
    {
        get { return step < 0 ? MoveCtrlNode.Opposite(dir) : dir; }
    }

    public MoveCtrlData Clone()
    {
        return new MoveCtrlData(dir, step, interval);
    }
}

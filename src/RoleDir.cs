/// <summary>
/// Facing and step direction of a role. Tile y grows upward: a step up adds 1 to tY.
/// nullDir means no facing (an NPC that keeps its default animation).
/// </summary>
public enum RoleDir
{
    down = 0,
    up,
    left,
    right,
    nullDir,
}

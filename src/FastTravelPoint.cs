using System;

/// <summary>
/// A place to put the player: map, area, tile and facing.
/// </summary>
[Serializable]
public class FastTravelPoint
{
    public MapAreaType mapArea;
    public GameAreaType gameArea;
    public RoleDir roleDir = RoleDir.down;
    public int x;
    public int y;
}

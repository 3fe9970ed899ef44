/// <summary>
/// Battle settings that other screens change.
/// </summary>
public static class BattleDataMgr
{
    /// <summary>
    /// Added to a rare wild creature's chance to run away each turn (a VIP privilege lowers it
    /// with a negative value).
    /// </summary>
    public static float runAWayNum = 0f;
}

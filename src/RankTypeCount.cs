/// <summary>
/// The overworld aura levels (GameData's Yatk, Ydef and Yexp) that RoleBfx shows.
/// </summary>
public enum RankTypeCount
{
    Reset = 0,
    SmallAtkSatk,
    BigAtkSatk,
    SmallDefSdef,
    BigDefSdef,
    SmallExp,
    BigExp
}

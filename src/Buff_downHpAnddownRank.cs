/// <summary>
/// Lowers the health and the stat levels (registered without settings).
/// </summary>
public class Buff_downHpAnddownRank : BattleBuff
{
}

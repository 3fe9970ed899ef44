/// <summary>
/// Recovers health when hurt (registered without settings).
/// </summary>
public class Buff_RecoveryInHurt : BattleBuff
{
}

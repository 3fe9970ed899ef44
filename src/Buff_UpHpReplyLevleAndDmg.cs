/// <summary>
/// Raises the health recovery and the damage (registered without settings).
/// </summary>
public class Buff_UpHpReplyLevleAndDmg : BattleBuff
{
}

/// <summary>
/// The dark field's health recovery and damage (registered without settings).
/// </summary>
public class Buff_DarkHpReplyLevleAndDmg : BattleBuff
{
}

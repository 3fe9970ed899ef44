/// <summary>
/// Ends buffs (registered without settings).
/// </summary>
public class Buff_Killbuff : BattleBuff
{
}

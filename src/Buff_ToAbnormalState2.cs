/// <summary>
/// Puts the creature into an abnormal state (registered without settings).
/// </summary>
public class Buff_ToAbnormalState2 : BattleBuff
{
}

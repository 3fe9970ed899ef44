/// <summary>
/// An abnormal state that changes the health (registered without settings).
/// </summary>
public class Buff_ToAbrnomalChangeHp : BattleBuff
{
}

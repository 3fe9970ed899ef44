/// <summary>
/// Guards against abnormal states (registered without settings).
/// </summary>
public class Buff_SaveAbnormal : BattleBuff
{
}

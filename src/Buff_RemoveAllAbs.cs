/// <summary>
/// Removes every abnormal state.
/// </summary>
public class Buff_RemoveAllAbs : BattleBuff
{
}

/// <summary>
/// Shackles on attacking that take a part (1 / divisor) of the health: bound as Buff_Shackles.
/// </summary>
public class Buff_ShacklesAtk : Buff_Shackles
{
}

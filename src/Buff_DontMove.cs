/// <summary>
/// Keeps the creature from acting (粘住).
/// </summary>
public class Buff_DontMove : BattleBuff
{
}

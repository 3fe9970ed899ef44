/// <summary>
/// Guards the creature's state (registered without settings).
/// </summary>
public class Buff_SaveState : BattleBuff
{
}

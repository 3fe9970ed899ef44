/// <summary>
/// Saves the creature once from fainting (registered without settings).
/// </summary>
public class Buff_HpSaveOneScript : BattleBuff
{
}

/// <summary>
/// Guards the creature's state (registered without settings): as Buff_SaveAbnormal, no state takes
/// hold while it lasts.
/// </summary>
public class Buff_SaveState : Buff_SaveAbnormal
{
}

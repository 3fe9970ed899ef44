/// <summary>
/// Forces a switch of the creature (registered without settings).
/// </summary>
public class Buff_ForceSwitchPkm : BattleBuff
{
}

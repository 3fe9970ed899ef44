/// <summary>
/// Blocks skills (神圣鸟之诅咒) (registered without settings).
/// </summary>
public class Buff_blockSkill : BattleBuff
{
}

/// <summary>
/// Blocks, with the settings of an attack raise: stat levels (ranks) some times, with a scale.
/// </summary>
public class Buff_Block : Buff_AtkUp
{
}

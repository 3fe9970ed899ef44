/// <summary>
/// Keeps a skill from being used (registered without settings).
/// </summary>
public class Buff_SkillNotUse : BattleBuff
{
}

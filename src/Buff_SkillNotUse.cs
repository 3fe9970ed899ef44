/// <summary>
/// Keeps a skill from being used (registered without settings).
/// </summary>
public class Buff_SkillNotUse : BattleBuff
{
    /// <summary>It can't use skills while the buff lasts.</summary>
    public override void Affect()
    {
        owner.skillAble = false;
    }

    public override void End()
    {
        owner.skillAble = true;
    }
}

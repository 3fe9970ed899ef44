/// <summary>
/// Blocks skills (神圣鸟之诅咒) (registered without settings).
/// </summary>
public class Buff_blockSkill : BattleBuff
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

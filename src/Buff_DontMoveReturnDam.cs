/// <summary>
/// Keeps the creature from acting and returns damage, by a scale.
/// </summary>
public class Buff_DontMoveReturnDam : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    private int taken;
    private BattlePkm by;

    /// <summary>
    /// It doesn't act while the buff lasts, then gives scale of the damage taken meanwhile back to
    /// the last attacker.
    /// </summary>
    public override void Affect()
    {
        owner.actionAble = false;
    }

    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        taken += dmg;
        by = attacker;
    }

    public override void End()
    {
        owner.actionAble = true;
        if (by != null && !by.deaded && !by.inBag)
            Hurt(by, taken * scale);
    }
}

/// <summary>
/// Recovers health when hurt (registered without settings: its default scale acts).
/// </summary>
public class Buff_RecoveryInHurt : BattleBuff
{
    public float scale = 0.5f;

    private int taken;

    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        taken += dmg;
    }

    /// <summary>At its phase (the turn's end) it heals scale of the damage taken since.</summary>
    public override void Affect()
    {
        Heal(owner, taken * scale);
        taken = 0;
    }
}

/// <summary>
/// Returns damage to the attacker, by a scale.
/// </summary>
public class Buff_ReturnDam : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    /// <summary>The attacker takes scale of the damage back.</summary>
    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        if (dmg > 0)
            Hurt(attacker, dmg * scale);
    }
}

using UnityEngine;

/// <summary>
/// Returns damage of a kind to the attacker, by a scale, at a rate.
/// </summary>
public class Buff_ReturnDamLimit : BattleBuff
{
    public float scale;
    public float rate;
    public DamageType damageType;

    public void Init(float scale, float rate, DamageType damageType)
    {
        this.scale = scale;
        this.rate = rate;
        this.damageType = damageType;
    }

    /// <summary>With chance rate, the attacker takes scale of a damageType hit back.</summary>
    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        if (dmg > 0 && db.damageType == damageType && Random.value < rate)
            Hurt(attacker, dmg * scale);
    }
}

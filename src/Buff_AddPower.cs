using UnityEngine;

/// <summary>
/// Raises the power of skills of an attribute, by a scale.
/// </summary>
public class Buff_AddPower : BattleBuff
{
    public BattleProp prop;
    public float scale;

    public void Init(BattleProp prop, float scale)
    {
        this.prop = prop;
        this.scale = scale;
    }

    /// <summary>Its skills of the prop attribute do scale times the damage while it lasts.</summary>
    public override void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        if (prop == BattleProp.All || db.attribute == (int)prop)
            dmg = Mathf.RoundToInt(dmg * scale);
    }
}

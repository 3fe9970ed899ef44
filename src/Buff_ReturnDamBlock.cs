using UnityEngine;

/// <summary>
/// Blocks and returns damage to the attacker, by a scale.
/// </summary>
public class Buff_ReturnDamBlock : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    /// <summary>scale of the damage is turned back on the attacker instead of taken.</summary>
    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        int back = Mathf.RoundToInt(dmg * scale);
        if (back <= 0)
            return;
        dmg -= back;
        Hurt(attacker, back);
    }
}

using UnityEngine;

/// <summary>
/// Shields the health: a scale, some times.
/// </summary>
public class Buff_HPShield : BattleBuff
{
    public float scale;
    public int times;

    public void Init(float scale, int times)
    {
        this.scale = scale;
        this.times = times;
    }

    private float shield;
    private int hits;

    /// <summary>A shield of scale of the maximum health takes the damage of times hits.</summary>
    public override void Affect()
    {
        shield = owner.maxHealth * scale;
    }

    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        int taken = Mathf.Min(dmg, Mathf.CeilToInt(shield));
        dmg -= taken;
        shield -= taken;
        if (++hits >= times || shield <= 0)
            EndSelf();
    }
}

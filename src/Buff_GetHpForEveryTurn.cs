using UnityEngine;

/// <summary>
/// Takes a part (1 / divisor) of the health every turn (寄生种子): absorbed, or only taken.
/// </summary>
public class Buff_GetHpForEveryTurn : BattleBuff
{
    public enum UseWay
    {
        Absorption = 0,
        ReduceOther
    }

    public UseWay way;
    public float divisor;

    public void Init(UseWay way, float divisor)
    {
        this.way = way;
        this.divisor = divisor;
    }

    /// <summary>
    /// Each turn the carrier loses a divisor-th of its maximum health; with Absorption (leech
    /// seed) the user, while on the field, heals as much.
    /// </summary>
    public override void Affect()
    {
        float hp = Mathf.Min(owner.health, owner.maxHealth / divisor);
        Hurt(owner, hp);
        if (way == UseWay.Absorption && !caster.inBag && !caster.deaded)
            Heal(caster, hp);
    }
}

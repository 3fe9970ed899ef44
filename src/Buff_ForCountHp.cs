using UnityEngine;

/// <summary>
/// Changes the health in the way given, by a scale.
/// </summary>
public class Buff_ForCountHp : BattleBuff
{
    public BuffWay way;
    public float scale;

    public void Init(BuffWay way, float scale)
    {
        this.way = way;
        this.scale = scale;
    }

    /// <summary>
    /// Same: the carrier's and the user's health become their mean; ReduceToSame: the carrier's
    /// falls to the user's; GetSelfHalfHp: heals scale of the maximum; GetRandomHp: heals a random
    /// part of it; GetSelfHpForTenTurn: heals scale of it each turn of its life; AttackAndGetHp:
    /// the user heals scale of the hit's damage; PerishTogether: the carrier faints when its life
    /// is out; LevelChageUPSkill changes no health.
    /// </summary>
    public override void Affect()
    {
        switch (way)
        {
            case BuffWay.Same:
                {
                    float mean = (owner.health + caster.health) / 2f;
                    owner.ChangeHealth(Mathf.RoundToInt(mean - owner.health));
                    caster.ChangeHealth(Mathf.RoundToInt(mean - caster.health));
                    break;
                }
            case BuffWay.ReduceToSame:
                if (owner.health > caster.health)
                    owner.ChangeHealth(Mathf.RoundToInt(caster.health - owner.health));
                break;
            case BuffWay.GetSelfHalfHp:
            case BuffWay.GetSelfHpForTenTurn:
                Heal(owner, owner.maxHealth * scale);
                break;
            case BuffWay.GetRandomHp:
                Heal(owner, owner.maxHealth * Random.value);
                break;
            case BuffWay.AttackAndGetHp:
                Heal(caster, damage * scale);
                break;
        }
    }

    public override void End()
    {
        if (way == BuffWay.PerishTogether && life >= database.lifeTime)
            Hurt(owner, owner.health);
    }
}

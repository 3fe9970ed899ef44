using UnityEngine;

/// <summary>
/// A buff as BattleBuffMgr registers it: one object for each id, with the id and its row of the
/// buff table (BattleBuffDataMgr). Each Buff_ kind keeps the settings its Init is given. In battle
/// a skill's buff is put on its row's side as a copy (Clone), which the creature carries
/// (BattlePkm.buffs): it acts when put on (affectTrigger None) or at its row's affect phase, counts
/// its life at the tick phase and ends after lifeTime ticks, at the end phase, or when its carrier
/// leaves the field. The hooks below are what each kind overrides.
/// </summary>
public class BattleBuff
{
    /// <summary>Who a buff is put on.</summary>
    public enum Attach
    {
        Self = 0,
        Target
    }

    public int hashId;
    public BattleBuffDataInDB database;

    /// <summary>The creature that carries the copy, and the one whose skill put it on.</summary>
    public BattlePkm owner;
    public BattlePkm caster;
    /// <summary>The damage of the hit that put it on.</summary>
    public int damage;
    /// <summary>Ticks counted so far.</summary>
    public int life;
    public bool ended;

    /// <summary>
    /// A copy of the registered buff, with its settings and its own row, for one creature.
    /// </summary>
    public BattleBuff Clone()
    {
        BattleBuff b = (BattleBuff)MemberwiseClone();
        b.database = database.Clone();
        b.life = 0;
        b.ended = false;
        return b;
    }

    /// <summary>What the buff does when it acts.</summary>
    public virtual void Affect() { }

    /// <summary>Undoes what lasts only while the buff does.</summary>
    public virtual void End() { }

    /// <summary>The carrier is about to take dmg from attacker's skill.</summary>
    public virtual void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg) { }

    /// <summary>The carrier's skill is about to deal dmg.</summary>
    public virtual void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg) { }

    /// <summary>True while the carrier may not switch out or run away.</summary>
    public virtual bool KeepsOnField { get { return false; } }

    /// <summary>Ends this copy on its carrier.</summary>
    protected void EndSelf()
    {
        if (owner != null)
            owner.EndBuff(this);
    }

    /// <summary>Heals a living bp by amount, scaled by the field's healing level.</summary>
    protected static void Heal(BattlePkm bp, float amount)
    {
        amount *= MonoSingleton<BattleMgr>.Instance.site.HpReplyLevel;
        if (bp != null && !bp.deaded && amount > 0)
            bp.ChangeHealth(Mathf.Max(1, Mathf.RoundToInt(amount)));
    }

    /// <summary>Takes amount of bp's health (at least 1).</summary>
    protected static void Hurt(BattlePkm bp, float amount)
    {
        if (bp != null && amount > 0)
            bp.ChangeHealth(-Mathf.Max(1, Mathf.RoundToInt(amount)));
    }
}

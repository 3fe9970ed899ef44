using UnityEngine;

/// <summary>
/// Raises the damage of skills of an attribute and changes stat levels (ranks).
/// </summary>
public class Buff_UpDMGAndModify : BattleBuff
{
    public ModifyRanks ranks;
    public BattleProp prop;
    public float scale;
    public int times;
    public float rate;
    public bool self;

    public void Init(ModifyRanks ranks, BattleProp prop, float scale, int times, float rate, bool self)
    {
        this.ranks = ranks;
        this.prop = prop;
        this.scale = scale;
        this.times = times;
        this.rate = rate;
        this.self = self;
    }

    private int used;

    /// <summary>
    /// The levels go on the user (self); its next times skills of the prop attribute do scale
    /// times the damage, each changing the target's levels with chance rate.
    /// </summary>
    public override void Affect()
    {
        if (self)
            owner.ChangeRanks(ranks);
    }

    public override void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        if (prop != BattleProp.All && db.attribute != (int)prop)
            return;
        dmg = Mathf.RoundToInt(dmg * scale);
        if (!self && Random.value < rate)
            target.ChangeRanks(ranks);
        if (++used >= times)
            EndSelf();
    }
}

using UnityEngine;

/// <summary>
/// Changes stat levels (ranks) against skills of an attribute, at a rate.
/// </summary>
public class Buff_ModifyFilterAttr : BattleBuff
{
    public BattleProp prop;
    public ModifyRanks ranks;
    public float rate;

    public void Init(BattleProp prop, ModifyRanks ranks, float rate)
    {
        this.prop = prop;
        this.ranks = ranks;
        this.rate = rate;
    }

    /// <summary>A hit of the prop attribute changes its levels, with chance rate.</summary>
    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        if ((prop == BattleProp.All || db.attribute == (int)prop) && Random.value < rate)
            owner.ChangeRanks(ranks);
    }
}

using UnityEngine;

/// <summary>
/// Changes stat levels (ranks) for a share of the health.
/// </summary>
public class Buff_RanksAndHPreduce : BattleBuff
{
    public ModifyRanks ranks;
    public float hpScale;
    public float rate;

    public void Init(ModifyRanks ranks, float hpScale, float rate)
    {
        this.ranks = ranks;
        this.hpScale = hpScale;
        this.rate = rate;
    }

    /// <summary>With chance rate, gives hpScale of the maximum health for the levels.</summary>
    public override void Affect()
    {
        if (Random.value >= rate || owner.health <= owner.maxHealth * hpScale)
            return;
        Hurt(owner, owner.maxHealth * hpScale);
        owner.ChangeRanks(ranks);
    }
}

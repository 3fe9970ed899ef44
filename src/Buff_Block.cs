using UnityEngine;

/// <summary>
/// Blocks, with the settings of an attack raise: stat levels (ranks) some times, with a scale.
/// </summary>
public class Buff_Block : Buff_AtkUp
{
    private int hits;

    /// <summary>The levels; the next times hits are divided by scale.</summary>
    public override void Affect()
    {
        owner.ChangeRanks(ranks);
    }

    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        dmg = Mathf.RoundToInt(dmg / scale);
        if (++hits >= times)
            EndSelf();
    }
}

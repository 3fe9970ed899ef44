/// <summary>
/// Raises stat levels (ranks) and attack by a scale, some times.
/// </summary>
public class Buff_AtkUp : BattleBuff
{
    public ModifyRanks ranks;
    public int times;
    public float scale;

    public void Init(ModifyRanks ranks, int times, float scale)
    {
        this.ranks = ranks;
        this.times = times;
        this.scale = scale;
    }

    /// <summary>The levels, and attack and defence times scale, at most times times a battle.</summary>
    public override void Affect()
    {
        owner.ChangeRanks(ranks);
        owner.AddAttackAndDef(times, scale);
    }
}

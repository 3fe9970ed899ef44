/// <summary>
/// Changes stat levels (ranks) for some turns.
/// </summary>
public class Buff_SpeedChange : BattleBuff
{
    public ModifyRanks ranks;
    public int turns;

    public void Init(ModifyRanks ranks, int turns)
    {
        this.ranks = ranks;
        this.turns = turns;
    }

    /// <summary>The speed changes for turns turns (the buff's life).</summary>
    public override void Affect()
    {
        owner.ChangeRanks(ranks);
    }

    public override void End()
    {
        owner.ChangeRanks(ranks.Negated());
    }
}

/// <summary>
/// Changes stat levels (ranks), within a limit.
/// </summary>
public class Buff_RanksModifierLimit : BattleBuff
{
    public ModifyRanks ranks;

    public void Init(ModifyRanks ranks)
    {
        this.ranks = ranks;
    }

    /// <summary>The levels change for the buff's life and come back when it ends.</summary>
    public override void Affect()
    {
        owner.ChangeRanks(ranks);
    }

    public override void End()
    {
        owner.ChangeRanks(ranks.Negated());
    }
}

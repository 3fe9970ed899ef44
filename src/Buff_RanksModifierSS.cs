/// <summary>
/// Changes two sets of stat levels (ranks).
/// </summary>
public class Buff_RanksModifierSS : BattleBuff
{
    public ModifyRanks ranks;
    public ModifyRanks ranks2;

    public void Init(ModifyRanks ranks, ModifyRanks ranks2)
    {
        this.ranks = ranks;
        this.ranks2 = ranks2;
    }

    public override void Affect()
    {
        owner.ChangeRanks(ranks);
        owner.ChangeRanks(ranks2);
    }
}

/// <summary>
/// Changes stat levels (ranks).
/// </summary>
public class Buff_RanksModifier : BattleBuff
{
    public ModifyRanks ranks;

    public void Init(ModifyRanks ranks)
    {
        this.ranks = ranks;
    }

    public override void Affect()
    {
        owner.ChangeRanks(ranks);
    }
}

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
}

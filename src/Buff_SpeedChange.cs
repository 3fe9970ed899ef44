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
}

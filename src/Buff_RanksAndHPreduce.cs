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
}

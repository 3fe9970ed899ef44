/// <summary>
/// Changes stat levels (ranks) against skills of an attribute, at a rate.
/// </summary>
public class Buff_ModifyFilterAttr : BattleBuff
{
    public BattleProp prop;
    public ModifyRanks ranks;
    public float rate;

    public void Init(BattleProp prop, ModifyRanks ranks, float rate)
    {
        this.prop = prop;
        this.ranks = ranks;
        this.rate = rate;
    }
}

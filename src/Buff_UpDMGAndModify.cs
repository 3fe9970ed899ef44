/// <summary>
/// Raises the damage of skills of an attribute and changes stat levels (ranks).
/// </summary>
public class Buff_UpDMGAndModify : BattleBuff
{
    public ModifyRanks ranks;
    public BattleProp prop;
    public float scale;
    public int times;
    public float rate;
    public bool self;

    public void Init(ModifyRanks ranks, BattleProp prop, float scale, int times, float rate, bool self)
    {
        this.ranks = ranks;
        this.prop = prop;
        this.scale = scale;
        this.times = times;
        this.rate = rate;
        this.self = self;
    }
}

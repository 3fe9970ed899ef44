/// <summary>
/// An abnormal state and stat levels (ranks), each at its rate.
/// </summary>
public class Buff_BuffAndAbnormal : BattleBuff
{
    public AbnormalState state;
    public float stateRate;
    public ModifyRanks ranks;
    public float ranksRate;
    public bool onTarget;

    public void Init(AbnormalState state, float stateRate, ModifyRanks ranks, float ranksRate, bool onTarget)
    {
        this.state = state;
        this.stateRate = stateRate;
        this.ranks = ranks;
        this.ranksRate = ranksRate;
        this.onTarget = onTarget;
    }
}

/// <summary>
/// An abnormal state for some turns at a rate; the creature can't leave the battle while buffId lasts.
/// </summary>
public class Buff_AbnormalAndCantLeaveBattle : BattleBuff
{
    public AbnormalState state;
    public int turns;
    public float rate;
    public int buffId;

    public void Init(AbnormalState state, int turns, float rate, int buffId)
    {
        this.state = state;
        this.turns = turns;
        this.rate = rate;
        this.buffId = buffId;
    }
}

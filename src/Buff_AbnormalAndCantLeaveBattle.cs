using UnityEngine;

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

    /// <summary>With chance rate the state; the creature can't leave for turns turns.</summary>
    public override void Affect()
    {
        if (Random.value < rate)
            Buff_ToAbnormalState.PutInto(owner, state);
    }

    public override bool KeepsOnField { get { return life < turns; } }
}

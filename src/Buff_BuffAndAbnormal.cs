using UnityEngine;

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

    /// <summary>
    /// With chance ranksRate the levels change; with chance stateRate the state goes on the
    /// creature that carries the buff (onTarget) or on its opponent.
    /// </summary>
    public override void Affect()
    {
        if (Random.value < ranksRate)
            owner.ChangeRanks(ranks);
        if (Random.value < stateRate)
            Buff_ToAbnormalState.PutInto(onTarget ? owner : MonoSingleton<BattleMgr>.Instance.GetOpponent(owner.teamLeft), state);
    }
}

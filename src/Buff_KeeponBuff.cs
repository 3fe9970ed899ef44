/// <summary>
/// Keeps an abnormal state going.
/// </summary>
public class Buff_KeeponBuff : BattleBuff
{
    public AbnormalState state;

    public void Init(AbnormalState state)
    {
        this.state = state;
    }

    /// <summary>When its life is out, the creature falls into the state.</summary>
    public override void End()
    {
        if (life >= database.lifeTime && !owner.deaded && !owner.inBag)
            Buff_ToAbnormalState.PutInto(owner, state);
    }
}

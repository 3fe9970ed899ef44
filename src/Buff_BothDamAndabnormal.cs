/// <summary>
/// Damage and an abnormal state on both sides.
/// </summary>
public class Buff_BothDamAndabnormal : BattleBuff
{
    public AbnormalState state;

    public void Init(AbnormalState state)
    {
        this.state = state;
    }

    public override void Affect()
    {
        Buff_ToAbnormalState.PutInto(owner, state);
    }
}

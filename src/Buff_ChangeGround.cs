/// <summary>
/// Changes the field: an abnormal state for some turns.
/// </summary>
public class Buff_ChangeGround : BattleBuff
{
    public AbnormalState state;
    public int turns;

    public void Init(AbnormalState state, int turns)
    {
        this.state = state;
        this.turns = turns;
    }

    /// <summary>The field turns dark and the creature falls into the state for turns turns.</summary>
    public override void Affect()
    {
        MonoSingleton<BattleMgr>.Instance.site.SiteUp(SitetypeEnum.dark);
        Buff_ToAbnormalState.PutInto(owner, state);
    }

    public override void End()
    {
        if (state == AbnormalState.Sleep)
            Buff_ToAbnormalState.WakeUp(owner);
    }
}

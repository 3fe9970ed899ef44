/// <summary>
/// Raises stat levels (ranks) and keeps the creature from acting.
/// </summary>
public class Buff_UpMFAndDontMove : BattleBuff
{
    public ModifyRanks ranks;

    public void Init(ModifyRanks ranks)
    {
        this.ranks = ranks;
    }

    /// <summary>The levels, and it doesn't act while the buff lasts.</summary>
    public override void Affect()
    {
        owner.ChangeRanks(ranks);
        owner.actionAble = false;
    }

    public override void End()
    {
        owner.actionAble = owner.abnormal != AbnormalState.Sleep;
    }
}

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
}

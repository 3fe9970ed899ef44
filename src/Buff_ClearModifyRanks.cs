/// <summary>
/// Clears stat levels (ranks): the user's and the target's as flagged.
/// </summary>
public class Buff_ClearModifyRanks : BattleBuff
{
    public bool self;
    public bool target;

    public void Init(bool self, bool target)
    {
        this.self = self;
        this.target = target;
    }
}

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

    /// <summary>
    /// Clears the levels of the user (self) and of its target (target); with neither, of every
    /// creature on the field.
    /// </summary>
    public override void Affect()
    {
        if (self)
            caster.ranks.Clear();
        if (target)
            owner.ranks.Clear();
        if (!self && !target)
            foreach (BattlePkm bp in BattlePkm.GetAll())
                if (!bp.inBag)
                    bp.ranks.Clear();
    }
}

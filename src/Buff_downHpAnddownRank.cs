/// <summary>
/// Lowers the health and the stat levels (registered without settings: its defaults act).
/// </summary>
public class Buff_downHpAnddownRank : BattleBuff
{
    public float scale = 0.1f;
    public ModifyRanks ranks = new ModifyRanks() { DEF = -1 };

    /// <summary>The carrier loses scale of its maximum health and the levels change.</summary>
    public override void Affect()
    {
        Hurt(owner, owner.maxHealth * scale);
        owner.ChangeRanks(ranks);
    }
}

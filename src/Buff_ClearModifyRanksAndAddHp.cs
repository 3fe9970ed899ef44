/// <summary>
/// Clears stat levels (ranks) and adds a part (1 / divisor) of the health.
/// </summary>
public class Buff_ClearModifyRanksAndAddHp : BattleBuff
{
    public int divisor;

    public void Init(int divisor)
    {
        this.divisor = divisor;
    }

    /// <summary>Clears the levels and heals a divisor-th of the maximum health.</summary>
    public override void Affect()
    {
        owner.ranks.Clear();
        Heal(owner, owner.maxHealth / divisor);
    }
}

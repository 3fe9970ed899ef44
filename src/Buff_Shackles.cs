/// <summary>
/// Shackles that take a part (1 / divisor) of the health.
/// </summary>
public class Buff_Shackles : BattleBuff
{
    public int divisor;

    public void Init(int divisor)
    {
        this.divisor = divisor;
    }

    /// <summary>Bound: it loses a divisor-th of its maximum health each turn and can't leave.</summary>
    public override void Affect()
    {
        Hurt(owner, owner.maxHealth / divisor);
    }

    public override bool KeepsOnField { get { return true; } }
}

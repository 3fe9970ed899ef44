/// <summary>
/// Clears the abnormal state and adds a part (1 / divisor) of the health.
/// </summary>
public class Buff_ClearAbnormalAndAddHp1 : BattleBuff
{
    public int divisor;

    public void Init(int divisor)
    {
        this.divisor = divisor;
    }

    /// <summary>Cures the state and heals a divisor-th of the maximum health.</summary>
    public override void Affect()
    {
        owner.ChangeAbnormal(AbnormalState.None);
        Heal(owner, owner.maxHealth / divisor);
    }
}

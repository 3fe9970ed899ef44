/// <summary>
/// Removes every abnormal state.
/// </summary>
public class Buff_RemoveAllAbs : BattleBuff
{
    /// <summary>Cures the state (its row cancels the buffs that put one on).</summary>
    public override void Affect()
    {
        owner.ChangeAbnormal(AbnormalState.None);
    }
}

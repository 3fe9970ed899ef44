/// <summary>
/// An abnormal state that changes the health (registered without settings: as
/// Buff_ToAbnormalState, with its default state and scale).
/// </summary>
public class Buff_ToAbrnomalChangeHp : Buff_ToAbnormalState
{
    public float scale = 0.1f;

    public Buff_ToAbrnomalChangeHp()
    {
        state = AbnormalState.Burn;
    }

    /// <summary>The state goes on and the carrier loses scale of its maximum health.</summary>
    public override void Affect()
    {
        base.Affect();
        Hurt(owner, owner.maxHealth * scale);
    }
}

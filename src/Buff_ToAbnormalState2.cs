/// <summary>
/// Puts the creature into an abnormal state (registered without settings: as
/// Buff_ToAbnormalState, with its default state).
/// </summary>
public class Buff_ToAbnormalState2 : Buff_ToAbnormalState
{
    public Buff_ToAbnormalState2()
    {
        state = AbnormalState.Poisoning;
    }
}

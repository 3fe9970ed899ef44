/// <summary>
/// Changes the field: an abnormal state for some turns.
/// </summary>
public class Buff_ChangeGround : BattleBuff
{
    public AbnormalState state;
    public int turns;

    public void Init(AbnormalState state, int turns)
    {
        this.state = state;
        this.turns = turns;
    }
}

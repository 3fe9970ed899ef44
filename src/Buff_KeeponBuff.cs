/// <summary>
/// Keeps an abnormal state going.
/// </summary>
public class Buff_KeeponBuff : BattleBuff
{
    public AbnormalState state;

    public void Init(AbnormalState state)
    {
        this.state = state;
    }
}

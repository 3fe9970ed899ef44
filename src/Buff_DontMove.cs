/// <summary>
/// Keeps the creature from acting (粘住).
/// </summary>
public class Buff_DontMove : BattleBuff
{
    public override void Affect()
    {
        owner.actionAble = false;
    }

    public override void End()
    {
        owner.actionAble = owner.abnormal != AbnormalState.Sleep;
    }
}

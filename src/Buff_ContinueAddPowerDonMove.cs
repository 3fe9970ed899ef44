/// <summary>
/// Adds power turn after turn, keeping the creature from acting.
/// </summary>
public class Buff_ContinueAddPowerDonMove : BattleBuff
{
    public int power;

    public void Init(int power)
    {
        this.power = power;
    }
}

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
}

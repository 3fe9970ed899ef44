/// <summary>
/// Shackles on attacking that take a part (1 / divisor) of the health.
/// </summary>
public class Buff_ShacklesAtk : BattleBuff
{
    public int divisor;

    public void Init(int divisor)
    {
        this.divisor = divisor;
    }
}

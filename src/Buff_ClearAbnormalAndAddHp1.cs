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
}

/// <summary>
/// Takes a part (1 / divisor) of the health every turn (寄生种子): absorbed, or only taken.
/// </summary>
public class Buff_GetHpForEveryTurn : BattleBuff
{
    public enum UseWay
    {
        Absorption = 0,
        ReduceOther
    }

    public UseWay way;
    public float divisor;

    public void Init(UseWay way, float divisor)
    {
        this.way = way;
        this.divisor = divisor;
    }
}

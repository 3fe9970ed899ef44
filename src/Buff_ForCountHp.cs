/// <summary>
/// Changes the health in the way given, by a scale.
/// </summary>
public class Buff_ForCountHp : BattleBuff
{
    public BuffWay way;
    public float scale;

    public void Init(BuffWay way, float scale)
    {
        this.way = way;
        this.scale = scale;
    }
}

/// <summary>
/// Shields the health: a scale, some times.
/// </summary>
public class Buff_HPShield : BattleBuff
{
    public float scale;
    public int times;

    public void Init(float scale, int times)
    {
        this.scale = scale;
        this.times = times;
    }
}

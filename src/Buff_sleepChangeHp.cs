/// <summary>
/// Changes the health while asleep, by a scale.
/// </summary>
public class Buff_sleepChangeHp : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

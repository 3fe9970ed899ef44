/// <summary>
/// Catching a god monster, at a rate.
/// </summary>
public class Buff_CatchGod : BattleBuff
{
    public float rate;

    public void Init(float rate)
    {
        this.rate = rate;
    }
}

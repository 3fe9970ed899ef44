/// <summary>
/// A failed hit that rises, by a scale.
/// </summary>
public class Buff_DmgFailureAndRises : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

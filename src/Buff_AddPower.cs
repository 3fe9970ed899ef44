/// <summary>
/// Raises the power of skills of an attribute, by a scale.
/// </summary>
public class Buff_AddPower : BattleBuff
{
    public BattleProp prop;
    public float scale;

    public void Init(BattleProp prop, float scale)
    {
        this.prop = prop;
        this.scale = scale;
    }
}

/// <summary>
/// Returns damage to the attacker, by a scale.
/// </summary>
public class Buff_ReturnDam : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

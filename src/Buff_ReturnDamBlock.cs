/// <summary>
/// Blocks and returns damage to the attacker, by a scale.
/// </summary>
public class Buff_ReturnDamBlock : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

/// <summary>
/// Keeps the creature from acting and returns damage, by a scale.
/// </summary>
public class Buff_DontMoveReturnDam : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

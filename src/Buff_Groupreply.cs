/// <summary>
/// Restores the health of the whole team, by a scale.
/// </summary>
public class Buff_Groupreply : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

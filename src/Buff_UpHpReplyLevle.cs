/// <summary>
/// Raises the health recovery (神圣鸟之加护), by a scale.
/// </summary>
public class Buff_UpHpReplyLevle : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }
}

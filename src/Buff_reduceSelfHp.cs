/// <summary>
/// Lowers the user's own health, by a scale.
/// </summary>
public class Buff_reduceSelfHp : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    public override void Affect()
    {
        Hurt(owner, owner.maxHealth * scale);
    }
}

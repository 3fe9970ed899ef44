/// <summary>
/// Costs the user its own health, by a scale.
/// </summary>
public class Buff_SelfHpDie : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    public override void Affect()
    {
        Hurt(owner, owner.health * scale);
    }
}

/// <summary>
/// Returns damage of a kind to the attacker, by a scale, at a rate.
/// </summary>
public class Buff_ReturnDamLimit : BattleBuff
{
    public float scale;
    public float rate;
    public DamageType damageType;

    public void Init(float scale, float rate, DamageType damageType)
    {
        this.scale = scale;
        this.rate = rate;
        this.damageType = damageType;
    }
}

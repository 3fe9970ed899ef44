/// <summary>
/// Changes the health while asleep, by a scale.
/// </summary>
public class Buff_sleepChangeHp : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    /// <summary>A sleeping creature loses scale of its maximum health to the user.</summary>
    public override void Affect()
    {
        if (owner.abnormal != AbnormalState.Sleep)
            return;
        float hp = owner.maxHealth * scale;
        Hurt(owner, hp);
        Heal(caster, hp);
    }
}

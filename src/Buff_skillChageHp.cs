/// <summary>
/// A dark skill that changes the health by two scales.
/// </summary>
public class Buff_skillChageHp : BattleBuff
{
    public float scale;
    public float scale2;
    public DarkSkill skill;

    public void Init(float scale, float scale2, DarkSkill skill)
    {
        this.scale = scale;
        this.scale2 = scale2;
        this.skill = skill;
    }
}

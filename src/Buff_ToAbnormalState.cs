/// <summary>
/// Puts the creature into an abnormal state, for the skill of the same number.
/// </summary>
public class Buff_ToAbnormalState : BattleBuff
{
    public AbnormalState state;
    public SetAbnormaStateSkill skill;

    public void Init(AbnormalState state, SetAbnormaStateSkill skill)
    {
        this.state = state;
        this.skill = skill;
    }
}

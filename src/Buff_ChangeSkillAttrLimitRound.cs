/// <summary>
/// Changes the attribute of skills, for a limited number of turns.
/// </summary>
public class Buff_ChangeSkillAttrLimitRound : BattleBuff
{
    public BattleProp prop;

    public void Init(BattleProp prop)
    {
        this.prop = prop;
    }
}

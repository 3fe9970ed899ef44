/// <summary>
/// Changes the attribute of skills from one to another.
/// </summary>
public class Buff_ChangeSkillAttr : BattleBuff
{
    public BattleProp fromProp;
    public BattleProp toProp;

    public void Init(BattleProp fromProp, BattleProp toProp)
    {
        this.fromProp = fromProp;
        this.toProp = toProp;
    }
}

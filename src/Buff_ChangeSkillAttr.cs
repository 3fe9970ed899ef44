using UnityEngine;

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

    /// <summary>Its skills of the fromProp attribute hit as toProp ones.</summary>
    public override void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        float was = BattleMgr.AttributeFactor(owner, target, db.attribute);
        if (db.attribute == (int)fromProp && was > 0)
            dmg = Mathf.RoundToInt(dmg * BattleMgr.AttributeFactor(owner, target, (int)toProp) / was);
    }
}

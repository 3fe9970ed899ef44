using UnityEngine;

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

    /// <summary>Its skills hit as ones of the prop attribute while it lasts.</summary>
    public override void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        float was = BattleMgr.AttributeFactor(owner, target, db.attribute);
        if (was > 0)
            dmg = Mathf.RoundToInt(dmg * BattleMgr.AttributeFactor(owner, target, (int)prop) / was);
    }
}

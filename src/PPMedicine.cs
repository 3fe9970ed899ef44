using UnityEngine;

/// <summary>
/// Restores pp uses to each of the creature's skills in battle, up to the full count (the
/// ItemManager.AddPPItem group).
/// </summary>
public class PPMedicine : Item
{
    public int pp;

    public override void ApplyUsingInBattle(BattlePkm bp)
    {
        bp.AddPP(pp);
    }

    /// <summary>
    /// A LAN battle's creature keeps its uses on its own skills.
    /// </summary>
    public override void ApplyUsingInBattle(LBattlePkm bp)
    {
        foreach (SkillData skill in bp.data.skillEquiped)
        {
            skill.times = Mathf.Min(skill.MaxTimes(), skill.times + pp);
        }
    }
}

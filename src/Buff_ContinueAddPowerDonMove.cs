using UnityEngine;

/// <summary>
/// Adds power turn after turn, keeping the creature from acting otherwise.
/// </summary>
public class Buff_ContinueAddPowerDonMove : Buff_ContinueToAttack
{
    public int power;

    public new void Init(int power)
    {
        this.power = power;
    }

    private int uses;

    /// <summary>
    /// As Buff_ContinueToAttack, its player must use the skill again for the rest of the buff's
    /// life (its row's lifeTime less the turn it was used in); each further use hits with power
    /// more power than the one before, and it can't leave meanwhile.
    /// </summary>
    public override void Affect()
    {
        turns = database.lifeTime - 1;
        base.Affect();
    }

    public override void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        if (db.hashId == hashId && db.power > 0)
            dmg = Mathf.RoundToInt(dmg * (db.power + power * ++uses) / (float)db.power);
    }

    public override bool KeepsOnField { get { return true; } }
}

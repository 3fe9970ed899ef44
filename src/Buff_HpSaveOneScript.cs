using UnityEngine;

/// <summary>
/// Saves the creature once from fainting (registered without settings).
/// </summary>
public class Buff_HpSaveOneScript : BattleBuff
{
    /// <summary>A hit that would make it faint leaves it 1 health, once.</summary>
    public override void OnHurt(BattlePkm attacker, SkillDataInDB db, ref int dmg)
    {
        if (dmg < owner.health || owner.health <= 1)
            return;
        dmg = Mathf.CeilToInt(owner.health) - 1;
        EndSelf();
    }
}

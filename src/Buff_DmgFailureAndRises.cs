using UnityEngine;

/// <summary>
/// Damage that rises with each hit in a row, by a scale, until a failure.
/// </summary>
public class Buff_DmgFailureAndRises : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    private int hits = 1;

    /// <summary>
    /// Each hit of the skill in a row does scale more of its damage: a new copy counts on the one
    /// already carried, which then lives one more turn; a turn without the hit (a failure) ends it.
    /// </summary>
    public override void Affect()
    {
        Buff_DmgFailureAndRises first = (Buff_DmgFailureAndRises)owner.buffs.Find(b => b != this && b.hashId == hashId);
        if (first == null)
            return;
        first.hits++;
        first.life = 0;
        EndSelf();
    }

    public override void OnAttack(BattlePkm target, SkillDataInDB db, ref int dmg)
    {
        if (db.hashId == hashId)
            dmg = Mathf.RoundToInt(dmg * (1 + scale * hits));
    }
}

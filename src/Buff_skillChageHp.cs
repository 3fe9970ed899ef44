using UnityEngine;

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

    /// <summary>
    /// The carrier loses scale of its maximum health, scale2 on a dark field
    /// (Buff_DarkHpReplyLevleAndDmg, 1333); the kill skill (1334) may make it faint, the false
    /// one (1335) leaves it 1.
    /// </summary>
    public override void Affect()
    {
        float hp = owner.maxHealth * (MonoSingleton<BattleMgr>.Instance.site.DarkScale > 1 ? scale2 : scale);
        if (skill == DarkSkill.skill1335)
            hp = Mathf.Min(hp, owner.health - 1);
        Hurt(owner, hp);
    }
}

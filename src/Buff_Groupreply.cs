/// <summary>
/// Restores the health of the whole team, by a scale.
/// </summary>
public class Buff_Groupreply : BattleBuff
{
    public float scale;

    public void Init(float scale)
    {
        this.scale = scale;
    }

    /// <summary>Every living creature of the side heals scale of its maximum health.</summary>
    public override void Affect()
    {
        foreach (BattlePkm bp in BattlePkm.GetAllPkms(owner.teamLeft, true, false))
            Heal(bp, bp.maxHealth * scale);
    }
}

/// <summary>
/// A skill a buff forces a creature to use for some turns (BattlePlayer.SetForceSkill).
/// </summary>
public class ForceSkill
{
    public int skillId;
    /// <summary>The creature (bag slot) the forced skill belongs to.</summary>
    public int inBagIndex;
    /// <summary>Turns left.</summary>
    public int lifeTime;
    /// <summary>The buff that forces it, ended with the forced skill.</summary>
    public int buffId;
}

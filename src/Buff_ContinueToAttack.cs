/// <summary>
/// Goes on attacking for some turns.
/// </summary>
public class Buff_ContinueToAttack : BattleBuff
{
    public int turns;

    public void Init(int turns)
    {
        this.turns = turns;
    }

    /// <summary>
    /// Its player must use the skill again for turns turns (BattlePlayer.SetForceSkill, which ends
    /// this buff with ForceEndBuffs when the forced skill is dropped). A forced use while the buff
    /// lasts does not start it again.
    /// </summary>
    public override void Affect()
    {
        if (owner.buffs.Exists(b => b != this && b.hashId == hashId))
        {
            EndSelf();
            return;
        }
        BattlePlayer p = MonoSingleton<BattleMgr>.Instance.GetCurrentPlayer(owner.teamLeft);
        if (p != null)
            p.SetForceSkill(hashId, owner.inBagIndex, turns, hashId);
    }
}

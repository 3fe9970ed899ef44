using UnityEngine;

/// <summary>
/// Puts the creature into an abnormal state, for the skill of the same number.
/// </summary>
public class Buff_ToAbnormalState : BattleBuff
{
    public AbnormalState state;
    public SetAbnormaStateSkill skill;

    public void Init(AbnormalState state, SetAbnormaStateSkill skill)
    {
        this.state = state;
        this.skill = skill;
    }

    public override void Affect()
    {
        PutInto(owner, state);
    }

    public override void End()
    {
        if (state == AbnormalState.Sleep)
            WakeUp(owner);
    }

    /// <summary>
    /// Puts bp into the state, with the state's effect (BuffFx); one asleep can't act (actionAble)
    /// until it wakes. False when the state did not take hold.
    /// </summary>
    public static bool PutInto(BattlePkm bp, AbnormalState state)
    {
        if (bp == null || !bp.ChangeAbnormal(state))
            return false;
        if (state == AbnormalState.Sleep)
        {
            bp.actionAble = false;
            if (bp.teamLeft)
                SkillMissHitDeal.Instance.haxiBOOL = false;
        }
        // The state's effect, once BattleBuffMgr has loaded it.
        GameObject prefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab(AbnormalStateUtils.GetFxName(state));
        BuffFx fx = prefab == null ? null : Object.Instantiate(prefab).GetComponent<BuffFx>();
        FightElvesControl view = bp.GetControl();
        if (fx != null)
            fx.Play(view == null ? Vector3.zero : view.transform.position, null);
        return true;
    }

    /// <summary>
    /// The sleep ends: the player's creature on the field wakes at its next chosen action
    /// (BattlePlayer, haxiBOOL), any other at once.
    /// </summary>
    public static void WakeUp(BattlePkm bp)
    {
        if (bp.abnormal == AbnormalState.Sleep)
            bp.ChangeAbnormal(AbnormalState.None);
        if (bp.actionAble)
            return;
        if (bp.teamLeft && !bp.inBag && !bp.deaded)
            SkillMissHitDeal.Instance.haxiBOOL = true;
        else
            bp.actionAble = true;
    }
}

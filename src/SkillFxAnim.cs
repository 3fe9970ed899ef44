using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill's effect: up to three particle stages (psXL at the user, psDD on the way, psSJ at the
/// target) and the hits. Each FxAnim_ kind plays its stages in its own order; HitTarget counts the
/// hits up to maxHitTime and Finished ends the effect (BattleBuffMgr takes the object back).
/// </summary>
public class SkillFxAnim : MonoBehaviour
{
    [SerializeField] protected ParticleSystem psXL;
    [SerializeField] protected ParticleSystem psDD;
    [SerializeField] protected ParticleSystem psSJ;

    public SkillFxAnimInfo fxAnimInfo = new SkillFxAnimInfo();
    public int curHitTimes { get; protected set; }
    public int maxHitTime = 1;
    public bool finished { get; private set; }

    private Action<SkillFxAnim> onDelete;

    public void SetOnDelete(Action<SkillFxAnim> callback)
    {
        onDelete = callback;
    }

    /// <summary>
    /// Plays the effect for info: the hits count from 0 to info.hitTimes.
    /// </summary>
    public void Play(SkillFxAnimInfo info)
    {
        fxAnimInfo = info ?? new SkillFxAnimInfo();
        maxHitTime = fxAnimInfo.hitTimes;
        // Reset here as well: the FxAnim_ kinds' own Play does not call the base one, and a loaded
        // effect is played again for each skill.
        curHitTimes = 0;
        finished = false;
        Play();
    }

    public virtual void Play()
    {
        curHitTimes = 0;
        finished = false;
    }

    public List<BattlePkm> GetTarget()
    {
        return fxAnimInfo.targets;
    }

    private static void PlayAt(ParticleSystem ps, BattlePkm at)
    {
        if (ps == null)
            return;
        ps.gameObject.SetActive(true);
        FightElvesControl view = at == null ? null : at.GetControl();
        if (view != null)
            ps.transform.position = view.transform.position;
        ps.Play();
    }

    protected void SetPsOne()
    {
        PlayAt(psXL, fxAnimInfo.user);
    }

    protected void SetPsTwo()
    {
        PlayAt(psDD, fxAnimInfo.user);
    }

    protected void SetPsThree()
    {
        List<BattlePkm> targets = GetTarget();
        PlayAt(psSJ, targets.Count > 0 ? targets[0] : null);
    }

    private static IEnumerator HideWhenStopped(ParticleSystem ps)
    {
        while (ps != null && ps.isPlaying)
            yield return null;
        if (ps != null)
        {
            ps.Stop();
            ps.gameObject.SetActive(false);
        }
    }

    protected IEnumerator DestroyClonePsDD()
    {
        return HideWhenStopped(psDD);
    }

    protected IEnumerator DestroyClonePsSJ()
    {
        return HideWhenStopped(psSJ);
    }

    /// <summary>
    /// One hit on the targets.
    /// </summary>
    protected void HitTarget()
    {
        curHitTimes++;
        if (fxAnimInfo.onHit != null)
            fxAnimInfo.onHit(curHitTimes);
    }

    protected void Finished()
    {
        finished = true;
        if (fxAnimInfo.onFinished != null)
            fxAnimInfo.onFinished();
        if (onDelete != null)
            onDelete(this);
    }
}

/*
 * Runs the psXL stage to completion, then the user's attack animation on the first target and a
 * 0.26 s wait. It then runs the psDD stage and hits every 0.76 s until curHitTimes reaches
 * maxHitTime, then calls Finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FxAnim_XD : SkillFxAnim
{
    public override void Play()
    {
        StartCoroutine(CPlay());
    }

    IEnumerator CPlay()
    {
        SetPsOne();
        while (psXL.isPlaying) yield return 1;

        fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
        yield return new WaitForSeconds(0.26f);

        SetPsTwo();
        while (psDD.isPlaying) yield return 1;
        // This is started as its own coroutine, so the hits begin without waiting for the
        // destruction.
        StartCoroutine(DestroyClonePsDD());

        while (curHitTimes < maxHitTime)
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        }

        Finished();
    }
}

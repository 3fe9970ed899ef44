/*
 * Skill effect sequence: plays the user's attack animation toward the first target, waits 0.26 s,
 * then runs the psDD and psSJ stages in turn, each awaited until it stops playing, then hits
 * before Finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FxAnim_DS : SkillFxAnim
{
    public override void Play()
    {
        StartCoroutine(CPlay());
    }

    IEnumerator CPlay()
    {
        // GetTarget() must hold at least one entry, or indexing [0] throws.
        fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
        yield return new WaitForSeconds(0.26f);

        SetPsTwo();
        while (psDD.isPlaying) yield return 1;
        StartCoroutine(DestroyClonePsDD());

        SetPsThree();
        while (psSJ.isPlaying)  yield return 1;
        StartCoroutine(DestroyClonePsSJ());

        // The condition is checked before each hit, so nothing happens if curHitTimes already
        // reaches maxHitTime. The loop itself never changes either value.
        while (curHitTimes < maxHitTime)
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        }

        Finished();
    }
}

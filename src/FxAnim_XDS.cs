/*
 * Chains all three stages in order: psXL, then the attack animation and a 0.26 s wait, then psDD,
 * then psSJ, each awaited until it stops playing. The clone destruction coroutines run alongside
 * instead of being awaited. Hits follow every 0.76 s, then Finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FxAnim_XDS : SkillFxAnim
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
        StartCoroutine(DestroyClonePsDD());

        SetPsThree();
        while (psSJ.isPlaying) yield return 1;
        StartCoroutine(DestroyClonePsSJ());

        while (curHitTimes < maxHitTime)
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        }

        Finished();
    }

    /// <summary>
    /// Scales a time by a factor chosen by band: 2.5 gives 2.0 (0.8), 1.8 gives 1.26 (0.7), and 1.0
    /// gives 0.6 (0.6). NaN matches no branch and returns 0.
    /// </summary>
    float TimeMultiple(float time)
    {
        float outTime = 0f;

        if (time >= 2f)
            outTime = 0.8f * time;
        else if (time >= 1.5f && time < 2f)
            outTime = 0.7f * time;
        else if (time < 1.5f)
            outTime = 0.6f * time;

        return outTime;
    }
}

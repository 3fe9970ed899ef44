/*
 * Runs psXL to completion, then plays the user's attack animation on the first target and waits
 * 0.26 s. It then runs psSJ to completion and starts its clone destruction, then hits every 0.76 s
 * until curHitTimes reaches maxHitTime before Finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FxAnim_XS : SkillFxAnim
{
    public override void Play()
    {
        StartCoroutine(CPlay());
    }

    IEnumerator CPlay()
    {
        SetPsOne();
        while (psXL.isPlaying) yield return 1;

        // GetTarget() needs at least one entry for the [0] index.
        fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
        yield return new WaitForSeconds(0.26f);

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
    /// Uses the same bands as FxAnim_XDS, except the factor below 1.5 is 0.5: 1.0 gives 0.5, 1.6
    /// gives 1.12, and 3.0 gives 2.4. NaN returns 0.
    /// </summary>
    float TimeMultiple(float time)
    {
        float outTime = 0f;

        if (time >= 2f)
            outTime = 0.8f * time;
        else if (time >= 1.5f && time < 2f)
            outTime = 0.7f * time;
        else if (time < 1.5f)
            outTime = 0.5f * time;

        return outTime;
    }
}

/*
 * Skill effect sequence with an optional attack animation, then the psSJ stage awaited until it
 * stops playing, then hits 0.76 s apart before Finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FxAnim_S : SkillFxAnim
{
    static List<string> notAtkSkill = new List<string>() { "skillfx1048", "skillfx1069", "skillfx1089" };

    public override void Play()
    {
        StartCoroutine(CPlay());
    }

    IEnumerator CPlay()
    {
        // A GameObject name that exactly matches a notAtkSkill entry (case-sensitive) skips the
        // attack animation and its 0.26 s wait.
        if (notAtkSkill.IndexOf(gameObject.name) == -1)
        {
            fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
            yield return new WaitForSeconds(0.26f);
        }

        SetPsThree();
        while (psSJ.isPlaying) yield return 1;
        StartCoroutine(DestroyClonePsSJ());

        // This is a do-while, so HitTarget runs at least once, even when maxHitTime is 0.
        do
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        }
        while (curHitTimes < maxHitTime);

        Finished();
    }
}

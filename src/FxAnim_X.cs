/*
 * Calls base.Play, then runs SetPsOne and waits until psXL stops playing before Finished. This
 * class adds no attack animation or HitTarget calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FxAnim_X : SkillFxAnim
{
    public override void Play()
    {
        base.Play();
        StartCoroutine(CPlay());
    }

    IEnumerator CPlay()
    {
        SetPsOne();
        while (psXL.isPlaying) yield return 1;

        Finished();
    }
}

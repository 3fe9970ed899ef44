using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ExcalmatoryMark : MonoBehaviour
{
    public float contTime = 1f;
    
    public void Play(RoleBase role, Action fl)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.ExcalamationMark);

        transform.parent = role.transform;
        var tps = Vector3.zero;
        tps.y += role.GetRoleHeight();
        transform.localPosition = tps;
        this.transform.localScale  = Vector3.one;
        var ps = tps;
        ps.y += 3.5f;
        // Pops up 3.5 units in 0.1s, then drops back to the head in 0.1s.
        this.transform.DOLocalMove(ps, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            this.transform.DOLocalMove(tps, 0.1f).SetEase(Ease.Linear);
        });
        StartCoroutine(CheckDestroy(fl));
    }

    IEnumerator CheckDestroy(Action fl)
    {
        // Lifetime runs independently of the tween; contTime defaults to 1 second.
        yield return new WaitForSeconds(contTime);
        Destroy(gameObject);
        // Callback runs after the mark is destroyed, so it must not touch this object.
        fl?.Invoke();
    }

    
}

/*
 * Shows an exclamation mark over a role. Play plays a sound, parents the mark to the role at head
 * height and bounces it 3.5 units up and back over 0.2 seconds. A coroutine then destroys it after
 * contTime seconds and invokes the callback.
 */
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
        var headPos = Vector3.zero;
        headPos.y += role.GetRoleHeight();
        transform.localPosition = headPos;
        this.transform.localScale  = Vector3.one;
        var topPos = headPos;
        topPos.y += 3.5f;
        this.transform.DOLocalMove(topPos, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            this.transform.DOLocalMove(headPos, 0.1f).SetEase(Ease.Linear);
        });
        StartCoroutine(CheckDestroy(fl));
    }

    IEnumerator CheckDestroy(Action fl)
    {
        yield return new WaitForSeconds(contTime);
        Destroy(gameObject);
        fl?.Invoke();
    }

    
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_Loading : MonoBehaviour 
{
    public bool isPlaying { get; private set; }
    public bool bUse { get; private set; }
    public UISlider loadingCount;
    public LdPlayElvesImg playElvesImg;

    private float stepTime = 0.006f;
    private float step = 0.01f;
    void Start()
    {
        gameObject.SetActive(false);
    }
    public void Show(bool bShow)
    {
        gameObject.SetActive(bShow);
        bUse = bShow;
        if (bShow)
        {
            // The bar restarts from 0 each time the screen is shown.
            SetValue(0);
            playElvesImg.Play();
        }
        else
        {
            isPlaying = false;
            playElvesImg.Stop();
        }
    }
    /// <summary>
    /// 直接设置值
    /// </summary>
    /// <param name="v"></param>
    public void SetValue(float v)
    {
        loadingCount.value = v;
    }
    /// <summary>
    /// 播到指定的值
    /// </summary>
    /// <param name="v"></param>
    public void PlayLoading(float v)
    {
        // Stops any earlier animation. The bar only moves forward, so a target at or below the
        // current value leaves the bar unchanged and isPlaying false.
        StopAllCoroutines();
        isPlaying = false;
        float distance = v - loadingCount.value;
        if (distance > 0)
        {
            // Splits the distance into whole 0.01 steps plus a remainder. Example: going from 0.2
            // to 0.555 gives 35 steps and about 0.005 left over, each step waiting 0.006 s.
            StartCoroutine(PlayLoadingIn((int)(distance / step), distance % step));
            isPlaying = true;
        }
    }
    IEnumerator PlayLoadingIn(int count, float remainder)
    {
        while (count > 0)
        {
            yield return new WaitForSeconds(stepTime);
            loadingCount.value += step;
            count--;
        }
        if (remainder > 0)
        {
            yield return new WaitForSeconds(stepTime);
            loadingCount.value += remainder;
        }
        isPlaying = false;
    }
}

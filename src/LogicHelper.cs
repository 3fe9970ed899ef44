using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed and conditional callbacks on one persistent behaviour.
/// </summary>
public class LogicHelper : MonoSingleton<LogicHelper>
{
    public static void ExcuteCB(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public static void WaitOneFrame(Action callback)
    {
        Instance.StartCoroutine(WaitFramesIn(null, callback, true));
    }

    public static void WaitForSeconds(Action callback, float seconds)
    {
        Instance.StartCoroutine(WaitSecondsIn(callback, seconds));
    }

    /// <summary>
    /// Polls logic once a frame and runs callback when it holds.
    /// </summary>
    public static void WaitFor(Func<bool> logic, int frames, Action callback)
    {
        Instance.StartCoroutine(WaitFramesIn(logic, callback, false));
    }

    // One frame, or one frame at a time until logic holds (at once if it holds already).
    static IEnumerator WaitFramesIn(Func<bool> logic, Action callback, bool oneFrame)
    {
        if (oneFrame)
        {
            yield return null;
        }
        while (logic != null && !logic())
        {
            yield return null;
        }
        ExcuteCB(callback);
    }

    static IEnumerator WaitSecondsIn(Action callback, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        ExcuteCB(callback);
    }

    /// <summary>
    /// Fetches url; callback gets the answer's text, or null on an error or when no answer came
    /// within timeOut milliseconds.
    /// </summary>
    public static void WWWForTimeOut(string url, int timeOut, Action<string> callback)
    {
        Instance.StartCoroutine(WWWForTimeOutIn(url, timeOut, callback));
    }

    static IEnumerator WWWForTimeOutIn(string url, int timeOut, Action<string> callback)
    {
        WWW www = new WWW(url);
        DateTime end = DateTime.Now.AddMilliseconds(timeOut);
        while (!www.isDone && DateTime.Now < end)
        {
            yield return null;
        }
        string text = null;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            text = www.text;
        }
        www.Dispose();
        if (callback != null)
        {
            callback(text);
        }
    }
}

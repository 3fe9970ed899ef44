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
        Instance.DoWaitFor(callback, 1);
    }

    public static void WaitForSeconds(Action callback, float seconds)
    {
        Instance.DoWaitFor(callback, seconds);
    }

    /// <summary>
    /// Polls logic once a frame and runs callback when it holds.
    /// </summary>
    public static void WaitFor(Func<bool> logic, int frames, Action callback)
    {
        Instance.DoWaitFor(logic, frames, callback);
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

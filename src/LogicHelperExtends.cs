/*
 * Extension methods that use coroutines on a LogicHelper to run a callback later: once a condition
 * turns true, after one yield, or after a number of seconds. Each public overload starts its
 * private iterator on the helper, so the wait runs only while that helper's coroutines run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LogicHelperExtends
{
    public static void DoWaitFor(this LogicHelper helper, System.Func<bool> logic, int frames, System.Action callback)
    {
        helper.StartCoroutine(DoWaitFor(logic, frames, callback));
    }

    /// <summary>
    /// With a null condition the callback goes straight to LogicHelper.ExcuteCB without any yield.
    /// Otherwise the condition is checked again after each yield until it returns true.
    /// </summary>
    static IEnumerator DoWaitFor(System.Func<bool> logic, int frames, System.Action callback)
    {
        if (logic != null)
        {
            while (!logic())
            {
                yield return frames;
            }
        }

        LogicHelper.ExcuteCB(callback);
    }
    public static void DoWaitFor(this LogicHelper helper, Action callback, int frames)
    {
        helper.StartCoroutine(DoWaitFor(callback, frames));
    }
    /// <summary>
    /// A null callback ends the coroutine at once without yielding.
    /// </summary>
    static IEnumerator DoWaitFor(Action callback, int frames)
    {
        if (callback != null)
        {
            yield return frames;
            callback();
        }
    }
    public static void DoWaitFor(this LogicHelper helper, Action callback, float seconds)
    {
        helper.StartCoroutine(DoWaitFor(callback, seconds));
    }
    /// <summary>
    /// WaitForSeconds counts scaled game time. A null callback skips the wait entirely.
    /// </summary>
    static IEnumerator DoWaitFor(Action callback, float seconds)
    {
        if (callback != null)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }
    }
}

// Stand-in for NGUI's event listener, event delegates and tweens, written from what src/ calls:
// tweens move their value over their duration, frame by frame, then fire their finish callbacks.
// Not NGUI's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public object parameter;
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    public bool oneShot;
    public EventDelegate(Callback call) { callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        // SendMessage reaches every component on the target's GameObject, unlike NGUI, which calls
        // the named method on the target itself through reflection.
        callback = () => target.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
    }
    public void Execute() { callback?.Invoke(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToList())
        {
            d.Execute();
            if (d.oneShot) list.Remove(d);
        }
    }
    public static EventDelegate Add(List<EventDelegate> list, Callback call) { return Add(list, call, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback call, bool oneShot)
    {
        EventDelegate d = new EventDelegate(call) { oneShot = oneShot };
        list.Add(d);
        return d;
    }
    public static void Add(List<EventDelegate> list, EventDelegate d) { list.Add(d); }
    public static EventDelegate Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        return Add(list, call);
    }
    public static bool Remove(List<EventDelegate> list, Callback call) { return list.RemoveAll(d => d.callback == call) > 0; }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public static UITweener current;
    /// <summary>
    /// In this stub method is stored but never applied, so progress is always linear; NGUI eases
    /// the factor by the chosen Method.
    /// </summary>
    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;
    float factor;
    float startedAt = -1f;
    bool forward = true;

    protected abstract void OnUpdate(float factor, bool isFinished);
    public void Sample(float f, bool isFinished) { OnUpdate(f, isFinished); }

    protected virtual void Start() { }
    void Update()
    {
        if (startedAt < 0f) startedAt = Time.time;
        float t = Time.time - startedAt - delay;
        if (t < 0f) return;
        float p = duration <= 0f ? 1f : Mathf.Clamp01(t / duration);
        factor = forward ? p : 1f - p;
        OnUpdate(factor, p >= 1f);
        if (p < 1f) return;
        if (style == Style.Once)
        {
            enabled = false;
            startedAt = -1f;
            current = this;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            current = null;
        }
        else
        {
            startedAt = Time.time;
            if (style == Style.PingPong) forward = !forward;
        }
    }

    public void Play(bool playForward) { forward = playForward; startedAt = -1f; enabled = true; }
    public void PlayForward() { Play(true); }
    public void ResetToBeginning() { factor = forward ? 0f : 1f; startedAt = -1f; Sample(factor, false); }
    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { onFinished.Clear(); onFinished.Add(del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { onFinished.Add(del); }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.style = Style.Once;
        comp.duration = duration;
        comp.forward = true;
        comp.startedAt = -1f;
        comp.factor = 0f;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition c = Begin<TweenPosition>(go, duration);
        c.from = c.value; c.to = pos;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
    /// <summary>
    /// The worldSpace argument is ignored here, so the tween always moves the local position. In
    /// NGUI, true makes it move the world position.
    /// </summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace) { return Begin(go, duration, pos); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale c = Begin<TweenScale>(go, duration);
        c.from = c.value; c.to = scale;
        return c;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation c = Begin<TweenRotation>(go, duration);
        c.from = c.value.eulerAngles; c.to = rot.eulerAngles;
        return c;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value
    {
        get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
        set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha c = Begin<TweenAlpha>(go, duration);
        c.from = c.value; c.to = alpha;
        return c;
    }
}

/// <summary>Springs a scroll view's panel to a position: it arrives after a short while.</summary>
public class SpringPanel : MonoBehaviour
{
    public static SpringPanel current;
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public delegate void OnFinished();
    public OnFinished onFinished;
    void Update()
    {
        // The panel moves at a constant speed here. NGUI's SpringPanel eases in with a spring and
        // also shifts the UIPanel's clip offset so the content stays in view.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, Mathf.Max(1f, strength) * 100f * Time.deltaTime);
        if (transform.localPosition == target)
        {
            enabled = false;
            current = this;
            onFinished?.Invoke();
            current = null;
        }
    }
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

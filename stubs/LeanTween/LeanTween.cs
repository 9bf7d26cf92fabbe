// Stand-in for the LeanTween tweening library: tweens run by a hidden persistent "~LeanTween" object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only linear and easeOutExpo exist here, unlike LeanTween's much larger set of ease types.
/// </summary>
public enum LeanTweenType { linear, easeOutExpo }

public class LTDescr
{
    internal UnityEngine.Object target;
    internal float time, t, from, to;
    internal Func<float> get;
    internal Action<float> set;
    LeanTweenType ease;
    Action onStart, onComplete;
    bool started;

    public LTDescr setEase(LeanTweenType e)
    {
        ease = e;
        return this;
    }

    public LTDescr setOnStart(Action a)
    {
        onStart = a;
        return this;
    }

    public LTDescr setOnComplete(Action a)
    {
        onComplete = a;
        return this;
    }

    // Returns true when the tween is over (done, or its target destroyed).
    internal bool Tick(float dt)
    {
        if (target is not null && target == null)
        {
            onComplete = null;
            return true;
        }
        if (!started)
        {
            started = true;
            if (get != null)
            {
                from = get();
            }
            onStart?.Invoke();
        }
        t += dt;
        float p = time > 0 ? Math.Min(t / time, 1) : 1;
        float e = ease == LeanTweenType.easeOutExpo ? 1 - (float)Math.Pow(2, -10 * p) : p;
        set?.Invoke(p >= 1 ? to : from + (to - from) * e);
        return p >= 1;
    }

    internal void Complete()
    {
        onComplete?.Invoke();
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween driver;
    List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(UnityEngine.Object target, float time, float to, Func<float> get, Action<float> set)
    {
        if (driver == null)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTween>();
        }
        var d = new LTDescr { target = target, time = time, to = to, get = get, set = set };
        driver.tweens.Add(d);
        return d;
    }

    /// <summary>
    /// The real library offers many more tween methods; only delayedCall, alphaCanvas, alpha and
    /// moveY are provided here.
    /// </summary>
    public static LTDescr delayedCall(float delay, Action callback)
    {
        return Add(null, delay, 0, null, null).setOnComplete(callback);
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return Add(group, time, to, () => group.alpha, v => group.alpha = v);
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        var g = rt.GetComponent<Graphic>();
        return Add(g, time, to, () => g.color.a, v =>
        {
            var c = g.color;
            c.a = v;
            g.color = c;
        });
    }

    public static LTDescr moveY(RectTransform rt, float to, float time)
    {
        return Add(rt, time, to, () => rt.anchoredPosition.y, v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v));
    }

    void Update()
    {
        foreach (var d in tweens.ToArray())
        {
            if (d.Tick(Time.deltaTime))
            {
                tweens.Remove(d);
                d.Complete();
            }
        }
    }
}

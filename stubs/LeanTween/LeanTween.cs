// Stand-in for the LeanTween plug-in (headless): timed tweens with easing, callbacks, repeat and cancel, stepped once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve }

public class LTDescr
{
    static int lastId;
    public int id { get; } = ++lastId;
    internal GameObject target;
    internal bool hasTarget, ignoreTimeScale, completeOnRepeat, started, done;
    internal float time, passed;
    internal int loopCount;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Vector3 from, to;
    internal Func<Vector3> startValue;
    internal Action<Vector3> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setRepeat(int repeat) { loopCount = repeat; return this; }
    public LTDescr setOnCompleteOnRepeat(bool isOn) { completeOnRepeat = isOn; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

    // True once finished (or its object is gone); repeat -1 loops forever.
    internal bool Step(float dt)
    {
        if (hasTarget && target == null) return true;
        if (!started) { started = true; if (startValue != null) from = startValue(); }
        passed += dt;
        float r = time <= 0 ? 1 : Math.Min(passed / time, 1);
        Vector3 v = from + (to - from) * LeanTween.Ease(ease, r);
        apply?.Invoke(v);
        onUpdate?.Invoke(v.x);
        if (r < 1) return false;
        if (loopCount < 0 || loopCount > 1)
        {
            if (loopCount > 0) loopCount--;
            passed = 0;
            if (completeOnRepeat) onComplete?.Invoke();
            return false;
        }
        done = true;
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject go, float time, Vector3 to, Func<Vector3> startValue, Action<Vector3> apply)
    {
        var d = new LTDescr { target = go, hasTarget = !ReferenceEquals(go, null), time = time, to = to, startValue = startValue, apply = apply };
        tweens.Add(d);
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, delayTime, Vector3.zero, null, null).setOnComplete(callback);
    public static LTDescr value(GameObject gameObject, float from, float to, float time) =>
        Add(gameObject, time, new Vector3(to, 0, 0), () => new Vector3(from, 0, 0), null);
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, to, () => gameObject.transform.localScale, v => gameObject.transform.localScale = v);
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => scale(rectTrans.gameObject, to, time);
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Add(rectTrans.gameObject, time, to, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, new Vector3(to, 0, 0), () => new Vector3(t.localPosition.y, 0, 0),
            v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z));
    }

    public static void cancel(int uniqueId) { foreach (var d in tweens) if (d.id == uniqueId) d.done = true; }

    // Tweens started during this step (e.g. from a callback) first move on the next frame.
    internal static void Update()
    {
        foreach (var d in tweens.ToArray())
        {
            if (d.done) continue;
            try { d.done |= d.Step(d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }
            catch (Exception e) { d.done = true; HeadlessHost.Report(e); }
        }
        tweens.RemoveAll(d => d.done);
    }

    internal static void Clear() => tweens.Clear();

    internal static float Ease(LeanTweenType type, float t)
    {
        string n = type.ToString();
        // easeSpring, easeShake and punch come out linear here, unlike LeanTween, which gives them
        // spring, shake and punch curves.
        if (!n.StartsWith("easeIn") && !n.StartsWith("easeOut")) return t;
        bool inOut = n.StartsWith("easeInOut"), isIn = !inOut && n.StartsWith("easeIn");
        string f = n.Substring(inOut ? 9 : isIn ? 6 : 7);
        if (inOut) return t < 0.5f ? In(f, 2 * t) / 2 : 1 - In(f, 2 - 2 * t) / 2;
        return isIn ? In(f, t) : 1 - In(f, 1 - t);
    }

    /// <summary>
    /// Only Quad and Cubic have curves. Every other family, such as Quart, Sine, Expo, Circ,
    /// Bounce, Back or Elastic, falls through to linear, whereas LeanTween gives each its own
    /// curve.
    /// </summary>
    static float In(string family, float x)
    {
        switch (family)
        {
            case "Quad": return x * x;
            case "Cubic": return x * x * x;
        }
        return x;
    }
}

namespace UnityEngine
{
    public static partial class HeadlessHost
    {
        static partial void StepTweens()
        {
            Canvas.LayoutAll();
            LeanTween.Update();
        }
    }
}

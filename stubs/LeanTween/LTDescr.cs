// Stand-in for LeanTween's LTDescr: one running tween (target, time, ease, delay, callbacks), stepped by LeanTween each frame.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject target;
    internal bool cancelled, paused;
    internal Func<Vector3, float, Vector3> path;
    readonly float time;
    readonly Func<Transform, Vector3> get;
    readonly Action<Transform, Vector3> set;
    readonly Vector3 to;
    Vector3 from;
    float passed;
    bool started, ignoreTimeScale, orientToPath2d;
    LeanTweenType ease;
    Action<float> onUpdate;
    Action onStart;

    public float delay;
    public Action onComplete;
    public AnimationCurve animationCurve;

    internal LTDescr(GameObject target, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 to)
    {
        this.target = target;
        this.time = time;
        this.get = get;
        this.set = set;
        this.to = to;
    }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOrientToPath2d(bool doesOrient2d) { orientToPath2d = doesOrient2d; return this; }

    // Advances the tween by one frame; true once it has reached its end value.
    internal bool Step()
    {
        if (target == null) { cancelled = true; return false; }
        if (paused) return false;
        passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (passed < delay) return false;
        var t = target.transform;
        if (!started)
        {
            started = true;
            from = get(t);
            onStart?.Invoke();
        }
        float ratio = time > 0f ? Mathf.Min(1f, (passed - delay) / time) : 1f;
        float r = animationCurve != null ? animationCurve.Evaluate(ratio) : Ease(ratio);
        if (path != null)
        {
            var p = path(from, r);
            if (orientToPath2d)
            {
                var dir = p - path(from, Mathf.Max(0f, r - 0.01f));
                if (dir.sqrMagnitude > 0f) t.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
            }
            set(t, p);
        }
        else set(t, from + (to - from) * r);
        onUpdate?.Invoke(r);
        return ratio >= 1f;
    }

    float Ease(float r)
    {
        const float s = 1.70158f;
        // Only the two Back eases differ from linear here; LeanTween supports many more ease
        // types.
        switch (ease)
        {
            case LeanTweenType.easeOutBack: r -= 1f; return r * r * ((s + 1f) * r + s) + 1f;
            case LeanTweenType.easeInBack: return r * r * ((s + 1f) * r - s);
            default: return r;
        }
    }
}

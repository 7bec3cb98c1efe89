// Stand-in for LeanTween's LeanTween: starts tweens on GameObjects; a hidden behaviour moves them on each frame of the stand-in's loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    /// <summary>
    /// This list has no size limit, unlike LeanTween, which preallocates a fixed number of tween
    /// slots.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static GameObject runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, t => t.position, (t, v) => t.position = v, to);

    public static LTDescr move(GameObject gameObject, Transform to, float time)
        => Path(gameObject, time, (from, r) => from + (to.position - from) * r);

    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        var bezier = new LTBezierPath(to);
        return Path(gameObject, time, (from, r) => bezier.point(r));
    }

    public static LTDescr move(GameObject gameObject, LTSpline to, float time)
        => Path(gameObject, time, (from, r) => to.point(r));

    public static LTDescr moveX(GameObject gameObject, float to, float time)
        => Add(gameObject, time, t => t.position, (t, v) => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(to, 0f, 0f));

    public static LTDescr moveY(GameObject gameObject, float to, float time)
        => Add(gameObject, time, t => t.position, (t, v) => t.position = new Vector3(t.position.x, v.y, t.position.z), new Vector3(0f, to, 0f));

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, t => t.localPosition, (t, v) => t.localPosition = v, to);

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
        => Add(gameObject, time, t => t.localPosition, (t, v) => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(to, 0f, 0f));

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
        => Add(gameObject, time, t => t.localPosition, (t, v) => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0f, to, 0f));

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, t => t.localScale, (t, v) => t.localScale = v, to);

    public static void cancel(GameObject gameObject)
    {
        foreach (var d in tweens) if (d.target == gameObject) d.cancelled = true;
        tweens.RemoveAll(d => d.cancelled);
    }

    public static void pause(GameObject gameObject)
    {
        foreach (var d in tweens) if (d.target == gameObject) d.paused = true;
    }

    public static void resume(GameObject gameObject)
    {
        foreach (var d in tweens) if (d.target == gameObject) d.paused = false;
    }

    static LTDescr Path(GameObject gameObject, float time, Func<Vector3, float, Vector3> point)
    {
        var d = Add(gameObject, time, t => t.position, (t, v) => t.position = v, Vector3.zero);
        d.path = point;
        return d;
    }

    static LTDescr Add(GameObject gameObject, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 to)
    {
        if (runner == null)
        {
            runner = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(runner);
            runner.AddComponent<LeanTweenRunner>();
        }
        var d = new LTDescr(gameObject, time, get, set, to);
        tweens.Add(d);
        return d;
    }

    internal static void Update()
    {
        foreach (var d in tweens.ToArray())
            if (!d.cancelled && d.Step()) { d.cancelled = true; d.onComplete?.Invoke(); }
        tweens.RemoveAll(d => d.cancelled);
    }

    class LeanTweenRunner : MonoBehaviour
    {
        void Update() => LeanTween.Update();
    }
}

// LeanTween stand-in (working replacement, written from the game's calls): tweens of GameObjects
// advance with Time.deltaTime, driven by a hidden MonoBehaviour as LeanTween is. Delay, the ease
// types, ping-pong loops, ids, cancel/cancelAll and the onStart/onUpdate/onComplete callbacks.
// The start value of a tween is taken when its delay has passed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeOutQuart,
    easeInOutQuad,
    easeOutExpo,
    easeOutBounce,
    easeInBack,
    easeOutBack,
    easeInOutBack,
    easeOutElastic
}

public class LTDescr
{
    internal enum Kind
    {
        Scale,
        ScaleY,
        Move,
        MoveX,
        MoveY,
        MoveLocal,
        MoveLocalX,
        Rotate,
        RotateLocal,
        RotateZ,
        Alpha,
        Color,
        Value
    }

    private static int _lastId;

    internal GameObject target;
    internal Kind kind;
    internal Vector3 from;
    internal Vector3 to;
    internal Color fromColor;
    internal Color toColor;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool done;
    internal bool pingPong;
    internal bool backwards;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onStart;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public int id { get; } = ++_lastId;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    internal void Begin()
    {
        started = true;
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Scale: from = t.localScale; break;
            case Kind.ScaleY: from = new Vector3(t.localScale.y, 0, 0); break;
            case Kind.Move: from = t.position; break;
            case Kind.MoveX: from = new Vector3(t.position.x, 0, 0); break;
            case Kind.MoveY: from = new Vector3(t.position.y, 0, 0); break;
            case Kind.MoveLocal: from = t.localPosition; break;
            case Kind.MoveLocalX: from = new Vector3(t.localPosition.x, 0, 0); break;
            case Kind.Rotate: from = t.eulerAngles; break;
            case Kind.RotateLocal: from = t.localEulerAngles; break;
            case Kind.RotateZ: from = new Vector3(t.eulerAngles.z, 0, 0); break;
            case Kind.Alpha: from = new Vector3(CurrentColor().a, 0, 0); break;
            case Kind.Color: fromColor = CurrentColor(); break;
        }
        onStart?.Invoke();
    }

    private Color CurrentColor()
    {
        SpriteRenderer sr = target.GetComponents<SpriteRenderer>().FirstOrDefault();
        if (sr) return sr.color;
        TextMesh tm = target.GetComponents<TextMesh>().FirstOrDefault();
        if (tm) return tm.color;
        Renderer r = target.GetComponents<Renderer>().FirstOrDefault();
        return r ? r.material.color : Color.white;
    }

    internal void Apply(float ratio)
    {
        float e = LeanTween.Ease(ease, ratio);
        Vector3 v = from + (to - from) * e;
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Scale: t.localScale = v; break;
            case Kind.ScaleY: t.localScale = new Vector3(t.localScale.x, v.x, t.localScale.z); break;
            case Kind.Move: t.position = v; break;
            case Kind.MoveX: t.position = new Vector3(v.x, t.position.y, t.position.z); break;
            case Kind.MoveY: t.position = new Vector3(t.position.x, v.x, t.position.z); break;
            case Kind.MoveLocal: t.localPosition = v; break;
            case Kind.MoveLocalX: t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z); break;
            case Kind.Rotate: t.rotation = Quaternion.Euler(v.x, v.y, v.z); break;
            case Kind.RotateLocal: t.localRotation = Quaternion.Euler(v.x, v.y, v.z); break;
            case Kind.RotateZ:
                Vector3 euler = t.eulerAngles;
                t.rotation = Quaternion.Euler(euler.x, euler.y, v.x);
                break;
            case Kind.Alpha: SetAlpha(target.transform, v.x); break;
            case Kind.Color: SetColor(target.transform, Color.Lerp(fromColor, toColor, e), e); break;
        }
        if (onUpdate != null) onUpdate(kind == Kind.Value || kind == Kind.ScaleY || kind == Kind.MoveX || kind == Kind.MoveY || kind == Kind.MoveLocalX || kind == Kind.RotateZ || kind == Kind.Alpha ? v.x : e);
    }

    private static void SetAlpha(Transform t, float alpha)
    {
        foreach (SpriteRenderer sr in t.gameObject.GetComponents<SpriteRenderer>())
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
        foreach (TextMesh tm in t.gameObject.GetComponents<TextMesh>())
            tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, alpha);
        foreach (MeshRenderer mr in t.gameObject.GetComponents<MeshRenderer>())
        {
            Color c = mr.material.color;
            mr.material.color = new Color(c.r, c.g, c.b, alpha);
        }
        foreach (Transform child in t) SetAlpha(child, alpha);
    }

    private static void SetColor(Transform t, Color color, float ratio)
    {
        foreach (SpriteRenderer sr in t.gameObject.GetComponents<SpriteRenderer>()) sr.color = color;
        foreach (MeshRenderer mr in t.gameObject.GetComponents<MeshRenderer>()) mr.material.color = color;
        foreach (Transform child in t) SetColor(child, color, ratio);
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> Tweens = new List<LTDescr>();
    private static LeanTweenDriver _driver;

    static LeanTween()
    {
        EngineLoop.OnReset += Tweens.Clear;
    }

    private static LTDescr Add(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (!_driver) _driver = new GameObject("~LeanTween").AddComponent<LeanTweenDriver>();
        var d = new LTDescr { target = target, kind = kind, to = to, time = time };
        Tweens.Add(d);
        return d;
    }

    private static Vector3 X(float v) => new Vector3(v, 0, 0);

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.Scale, to, time);
    public static LTDescr scaleY(GameObject go, float to, float time) => Add(go, LTDescr.Kind.ScaleY, X(to), time);
    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.Move, to, time);
    public static LTDescr moveX(GameObject go, float to, float time) => Add(go, LTDescr.Kind.MoveX, X(to), time);
    public static LTDescr moveY(GameObject go, float to, float time) => Add(go, LTDescr.Kind.MoveY, X(to), time);
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.MoveLocal, to, time);
    public static LTDescr moveLocalX(GameObject go, float to, float time) => Add(go, LTDescr.Kind.MoveLocalX, X(to), time);
    public static LTDescr rotate(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.Rotate, to, time);
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.RotateLocal, to, time);
    public static LTDescr rotateZ(GameObject go, float to, float time) => Add(go, LTDescr.Kind.RotateZ, X(to), time);
    public static LTDescr alpha(GameObject go, float to, float time) => Add(go, LTDescr.Kind.Alpha, X(to), time);

    public static LTDescr color(GameObject go, Color to, float time)
    {
        LTDescr d = Add(go, LTDescr.Kind.Color, Vector3.zero, time);
        d.toColor = to;
        return d;
    }

    public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = Add(go, LTDescr.Kind.Value, X(to), time);
        d.from = X(from);
        d.onUpdate = callOnUpdate;
        return d;
    }

    public static void cancel(GameObject go)
    {
        foreach (LTDescr d in Tweens.Where(t => t.target == go || ReferenceEquals(t.target, go)).ToList()) Remove(d);
    }

    /// <summary>
    /// Only the id is matched and go is unused, whereas LeanTween also checks that the tween with
    /// that id still belongs to that GameObject before cancelling it.
    /// </summary>
    public static void cancel(GameObject go, int uniqueId)
    {
        foreach (LTDescr d in Tweens.Where(t => t.id == uniqueId).ToList()) Remove(d);
    }

    public static void cancelAll(bool callComplete)
    {
        foreach (LTDescr d in Tweens.ToList())
        {
            Remove(d);
            if (callComplete) d.onComplete?.Invoke();
        }
    }

    private static void Remove(LTDescr d)
    {
        d.done = true;
        Tweens.Remove(d);
    }

    internal static void Update(float dt)
    {
        foreach (LTDescr d in Tweens.ToList())
        {
            if (d.done) continue;
            if (!d.target)
            {
                Remove(d);
                continue;
            }
            d.passed += dt;
            if (d.passed < d.delay) continue;
            if (!d.started)
            {
                if (d.kind != LTDescr.Kind.Value) d.Begin();
                else { d.started = true; d.onStart?.Invoke(); }
                if (d.done || !d.target) continue;
            }
            float ratio = d.time <= 0 ? 1 : Mathf.Clamp01((d.passed - d.delay) / d.time);
            d.Apply(d.backwards ? 1 - ratio : ratio);
            if (ratio < 1 || d.done) continue;
            if (d.pingPong)
            {
                d.backwards = !d.backwards;
                d.passed = d.delay;
                continue;
            }
            Remove(d);
            d.onComplete?.Invoke();
        }
    }

    /// <summary>The eased ratio for t in 0..1 (Penner's equations).</summary>
    internal static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return -t * (t - 2);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: { float u = t - 1; return u * u * u + 1; }
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
            case LeanTweenType.easeOutQuart: { float u = t - 1; return 1 - u * u * u * u; }
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case LeanTweenType.easeOutBounce:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
            case LeanTweenType.easeOutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
            case LeanTweenType.easeInOutBack:
                {
                    const float s2 = s * 1.525f;
                    float u = t * 2;
                    if (u < 1) return 0.5f * (u * u * ((s2 + 1) * u - s2));
                    u -= 2;
                    return 0.5f * (u * u * ((s2 + 1) * u + s2) + 2);
                }
            case LeanTweenType.easeOutElastic:
                if (t <= 0 || t >= 1) return t;
                return Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
            default: return t;
        }
    }
}

/// <summary>The hidden object that advances the tweens each frame.</summary>
public class LeanTweenDriver : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}

// A small working replacement for GoKit, the tween library the game's pages use, written from the
// game's calls: tweens of float and colour properties or fields by name and of a Transform's scale,
// flows (tweens inserted at a time), chains (tweens one after another, looping), six ease types.
// Tweens advance by Time.deltaTime every frame of the player loop, across scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only six ease types exist in this stub, whereas GoKit's GoEaseType also includes others such as
/// QuadIn and BounceOut, which cannot be used here.
/// </summary>
public enum GoEaseType { Linear, CubicOut, CubicInOut, SineInOut, BackOut, ElasticOut }

public static class Go
{
    internal static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        tween.play();
        return tween;
    }

    internal static void Update(float dt)
    {
        foreach (AbstractGoTween tween in tweens.ToArray())
        {
            if (!tween.running) continue;
            if (tween.Advance(dt))
            {
                tween.running = false;
                if (tween.on_complete != null) tween.on_complete(tween);
                // The complete handler may have restarted it.
                if (!tween.running && tween.autoRemoveOnComplete) tweens.Remove(tween);
            }
        }
    }

    internal static float Ease(GoEaseType ease, float t)
    {
        switch (ease)
        {
            case GoEaseType.CubicOut: t -= 1f; return t * t * t + 1f;
            case GoEaseType.CubicInOut:
                t *= 2f;
                if (t < 1f) return 0.5f * t * t * t;
                t -= 2f; return 0.5f * (t * t * t + 2f);
            case GoEaseType.SineInOut: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            case GoEaseType.BackOut:
                const float s = 1.70158f;
                t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            case GoEaseType.ElasticOut:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                const float p = 0.3f;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4f) * (2 * Math.PI) / p) + 1);
            default: return t;
        }
    }
}

public abstract class AbstractGoTween
{
    public int id;
    public bool autoRemoveOnComplete = true;
    internal Action<AbstractGoTween> on_complete;
    internal bool running;
    internal float elapsed;

    internal abstract float duration { get; }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { on_complete = onComplete; }

    public void play()
    {
        running = true;
        if (!Go.tweens.Contains(this)) Go.tweens.Add(this);
    }

    /// <summary>
    /// The stub ignores skipDelay because its tweens have no delay; in GoKit, the flag decides
    /// whether a restarted tween waits out its delay again.
    /// </summary>
    public void restart(bool skipDelay = true)
    {
        elapsed = 0f;
        Reset();
        play();
    }

    public void destroy()
    {
        running = false;
        Go.tweens.Remove(this);
    }

    /// <summary>Moves time on by dt; true once the end is reached.</summary>
    internal bool Advance(float dt)
    {
        elapsed = Math.Min(elapsed + dt, duration);
        Seek(elapsed);
        return elapsed >= duration - 1e-5f;
    }

    internal abstract void Seek(float time);
    internal abstract void Reset();
}

public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal GoEaseType ease = GoEaseType.Linear;

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(new GoTweenProperty { name = propertyName, end = endValue, relative = isRelative });
        return this;
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        properties.Add(new GoTweenProperty { name = propertyName, end = endValue, relative = isRelative });
        return this;
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        properties.Add(new GoTweenProperty { name = "localScale", end = endValue, relative = isRelative });
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType) { ease = easeType; return this; }
}

// One property or field of the target, by name, read when its tween starts.
class GoTweenProperty
{
    public string name;
    public object end;
    public bool relative;
    object start, to;

    object Get(object target)
    {
        PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (p != null) return p.GetValue(target, null);
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    void Set(object target, object value)
    {
        PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (p != null) p.SetValue(target, value, null);
        else target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public void Begin(object target)
    {
        start = Get(target);
        to = end;
        if (!relative) return;
        if (start is float) to = (float)start + (float)end;
        else if (start is Color) { Color a = (Color)start, b = (Color)end; to = new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        else to = (Vector3)start + (Vector3)end;
    }

    public void Apply(object target, float f)
    {
        if (start is float) Set(target, (float)start + ((float)to - (float)start) * f);
        else if (start is Color)
        {
            Color a = (Color)start, b = (Color)to;
            Set(target, new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
        }
        else Set(target, (Vector3)start + ((Vector3)to - (Vector3)start) * f);
    }
}

public class GoTween : AbstractGoTween
{
    readonly object target;
    readonly float tween_duration;
    readonly GoTweenConfig config;
    bool begun;

    public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
    {
        this.target = target;
        tween_duration = duration;
        this.config = config;
        on_complete = onComplete;
    }

    internal override float duration { get { return tween_duration; } }

    internal override void Seek(float time)
    {
        if (!begun) { begun = true; foreach (GoTweenProperty p in config.properties) p.Begin(target); }
        float t = tween_duration <= 0f ? 1f : Mathf.Clamp01(time / tween_duration);
        float f = Go.Ease(config.ease, t);
        foreach (GoTweenProperty p in config.properties) p.Apply(target, f);
    }

    internal override void Reset() { begun = false; }
}

public class GoTweenFlow : AbstractGoTween
{
    readonly List<KeyValuePair<float, GoTween>> items = new List<KeyValuePair<float, GoTween>>();

    public GoTweenFlow insert(float startTime, GoTween tween)
    {
        items.Add(new KeyValuePair<float, GoTween>(startTime, tween));
        return this;
    }

    internal override float duration
    {
        get { float end = 0f; foreach (KeyValuePair<float, GoTween> i in items) end = Math.Max(end, i.Key + i.Value.duration); return end; }
    }

    // A tween starts at its time, reading its start values then, and ends exactly at its end value.
    internal override void Seek(float time)
    {
        foreach (KeyValuePair<float, GoTween> i in items)
            if (time >= i.Key - 1e-5f && i.Value.elapsed < i.Value.duration)
            {
                i.Value.elapsed = Mathf.Clamp(time - i.Key, 0f, i.Value.duration);
                i.Value.Seek(i.Value.elapsed);
            }
    }

    internal override void Reset()
    {
        foreach (KeyValuePair<float, GoTween> i in items) { i.Value.elapsed = 0f; i.Value.Reset(); }
    }
}

public class GoTweenCollectionConfig
{
    internal int iterations = 1;
    public GoTweenCollectionConfig setIterations(int iterations) { this.iterations = iterations; return this; }
}

public class GoTweenChain : AbstractGoTween
{
    readonly List<GoTween> items = new List<GoTween>();
    readonly int iterations;

    public GoTweenChain() : this(new GoTweenCollectionConfig()) { }
    public GoTweenChain(GoTweenCollectionConfig config) { iterations = config.iterations; }

    public GoTweenChain append(GoTween tween) { items.Add(tween); return this; }

    float one_pass { get { float d = 0f; foreach (GoTween t in items) d += t.duration; return d; } }

    /// <summary>-1 iterations loop forever.</summary>
    internal override float duration { get { return iterations < 0 ? float.MaxValue : one_pass * iterations; } }

    internal override void Seek(float time)
    {
        float pass = one_pass;
        if (pass <= 0f) return;
        int iteration = (int)(time / pass);
        if (iterations >= 0 && iteration >= iterations) { iteration = iterations - 1; }
        float local = time - iteration * pass;
        if (iteration != current_iteration)
        {
            // The pass that ended reaches its end values before the next one starts.
            foreach (GoTween t in items) if (t.elapsed < t.duration) { t.elapsed = t.duration; t.Seek(t.duration); }
            current_iteration = iteration;
            Reset();
        }
        float at = 0f;
        foreach (GoTween t in items)
        {
            if (local >= at && t.elapsed < t.duration)
            {
                t.elapsed = Math.Min(local - at, t.duration);
                t.Seek(t.elapsed);
            }
            at += t.duration;
        }
    }

    int current_iteration;

    internal override void Reset()
    {
        foreach (GoTween t in items) { t.elapsed = 0f; t.Reset(); }
        if (elapsed == 0f) current_iteration = 0;
    }
}

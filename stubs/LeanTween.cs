// Stand-in for the LeanTween tweening library: scale and alpha tweens, advanced each frame by a
// hidden updater object that survives scene loads. A tween of a destroyed object is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static LeanTween updater;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        return Add(new LTDescr(gameObject, time, t => gameObject.transform.localScale = Vector3.Lerp(from, to, t)));
    }

    /// <summary>
    /// Fades the object's SpriteRenderer.
    /// </summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer render = gameObject.GetComponent<SpriteRenderer>();
        float from = render.color.a;
        return Add(new LTDescr(gameObject, time, t => render.color = new Color(render.color.r, render.color.g, render.color.b, from + (to - from) * t)));
    }

    public static void cancel(GameObject gameObject) => tweens.RemoveAll(d => d.gameObject == gameObject);

    static LTDescr Add(LTDescr tween)
    {
        if (updater == null)
        {
            var holder = new GameObject("LeanTween") { hideFlags = HideFlags.HideInHierarchy };
            DontDestroyOnLoad(holder);
            updater = holder.AddComponent<LeanTween>();
        }
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.gameObject == null || tween.Step(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }
}

/// <summary>
/// One tween: a leg from 0 to 1 over time, played back again with ping-pong; setRepeat counts the
/// legs (-1: for ever).
/// </summary>
public class LTDescr
{
    internal readonly GameObject gameObject;
    readonly float time;
    readonly Action<float> apply;
    float elapsed;
    bool pingPong, backwards;
    int repeat = 1;
    Action onComplete;

    internal LTDescr(GameObject gameObject, float time, Action<float> apply)
    {
        this.gameObject = gameObject;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        this.repeat = repeat;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// True once the tween is over.
    /// </summary>
    internal bool Step(float deltaTime)
    {
        elapsed += deltaTime;
        float t = Mathf.Clamp01(elapsed / time);
        apply(backwards ? 1 - t : t);
        if (t < 1)
        {
            return false;
        }
        elapsed = 0;
        backwards = pingPong && !backwards;
        if (repeat > 0 && --repeat == 0)
        {
            onComplete?.Invoke();
            return true;
        }
        return false;
    }
}

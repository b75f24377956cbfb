// Stand-in for the LeanTween tween package: move and scale tweens run over time, with easing.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    // Moves a UI element's anchored position to `to` over `time` seconds.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        LTDescr d = new LTDescr();
        d.rect = rectTrans;
        d.from = new Vector3(rectTrans.anchoredPosition.x, rectTrans.anchoredPosition.y, 0);
        d.to = to;
        d.time = time;
        Run(rectTrans.gameObject, d);
        return d;
    }

    // Scales an object to `to` over `time` seconds.
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = new LTDescr();
        d.target = gameObject.transform;
        d.from = gameObject.transform.localScale;
        d.to = to;
        d.time = time;
        Run(gameObject, d);
        return d;
    }

    // The tween runs on a runner component of the tweened object, so it stops with the object.
    static void Run(GameObject go, LTDescr d)
    {
        LeanTweenRunner runner = go.GetComponent<LeanTweenRunner>();
        if (runner == null)
        {
            runner = go.AddComponent<LeanTweenRunner>();
        }
        runner.tweens.Add(d);
    }
}

// One running tween.
public class LTDescr
{
    internal RectTransform rect;
    internal Transform target;
    internal Vector3 from, to;
    internal float time, elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    // Advances by dt; false once finished.
    internal bool Step(float dt)
    {
        elapsed += dt;
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
        Vector3 v = from + (to - from) * Ease(t);
        if (rect != null)
        {
            rect.anchoredPosition = new Vector2(v.x, v.y);
        }
        else if (target != null)
        {
            target.localScale = v;
        }
        return t < 1;
    }

    float Ease(float t)
    {
        const float s = 1.70158f;
        switch (ease)
        {
            case LeanTweenType.easeOutBack:
                t -= 1;
                return t * t * ((s + 1) * t + s) + 1;
            case LeanTweenType.easeInOutBack:
                const float s2 = s * 1.525f;
                t *= 2;
                if (t < 1)
                {
                    return 0.5f * (t * t * ((s2 + 1) * t - s2));
                }
                t -= 2;
                return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
            default:
                return t;
        }
    }
}

public enum LeanTweenType
{
    linear,
    easeOutBack,
    easeInOutBack,
}

// Steps the tweens of its object each frame (scaled time).
public class LeanTweenRunner : MonoBehaviour
{
    internal List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (!tweens[i].Step(Time.deltaTime))
            {
                tweens.RemoveAt(i);
            }
        }
    }
}

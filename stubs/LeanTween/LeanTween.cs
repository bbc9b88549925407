// Stand-in for the LeanTween tweening library: move and scale tweens that advance with the game's
// time at the end of every frame and reach their end value exactly when their time is up.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ease curves the game uses.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInCubic,
    easeOutBack,
    easeInOutBack,
    easeInOutElastic
}

/// <summary>
/// Starts tweens and advances them at the end of every frame.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    #region Tweens
    /// <summary>
    /// Moves a UI element's anchored position to (to.x, to.y).
    /// </summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector3 from = new Vector3(rectTrans.anchoredPosition.x, rectTrans.anchoredPosition.y, 0);
        Vector3 end = new Vector3(to.x, to.y, 0);
        return Add(new LTDescr(rectTrans, null, time, t =>
        {
            Vector3 value = LTDescr.Lerp(from, end, t);
            rectTrans.anchoredPosition = new Vector2(value.x, value.y);
        }));
    }

    /// <summary>
    /// Moves an object to where the given transform is in each frame.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(new LTDescr(gameObject, to, time, t => gameObject.transform.position = LTDescr.Lerp(from, to.position, t)));
    }

    /// <summary>
    /// Moves an object to a world position.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(new LTDescr(gameObject, null, time, t => gameObject.transform.position = LTDescr.Lerp(from, to, t)));
    }

    /// <summary>
    /// Scales an object to a local scale.
    /// </summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        return Add(new LTDescr(gameObject, null, time, t => gameObject.transform.localScale = LTDescr.Lerp(from, to, t)));
    }

    /// <summary>
    /// Scales a UI element to a local scale.
    /// </summary>
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector3 from = rectTrans.localScale;
        return Add(new LTDescr(rectTrans, null, time, t => rectTrans.localScale = LTDescr.Lerp(from, to, t)));
    }
    #endregion

    #region Frame
    private static LTDescr Add(LTDescr tween)
    {
        tweens.Add(tween);
        // Removing first keeps a single subscription, even after the host cleared its handlers.
        Host.FrameEnded -= Update;
        Host.FrameEnded += Update;
        return tween;
    }

    /// <summary>
    /// Advances every tween by this frame's time and drops the finished ones.
    /// </summary>
    private static void Update()
    {
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < tweens.Count; i++)
        {
            if (tweens[i].Advance(deltaTime))
            {
                tweens.RemoveAt(i);
                i--;
            }
        }
    }
    #endregion
}

/// <summary>
/// One running tween.
/// </summary>
public class LTDescr
{
    private const float BackOvershoot = 1.70158f;
    private const float ElasticPeriod = 0.45f;

    private readonly UnityEngine.Object target;
    private readonly UnityEngine.Object destination;
    private readonly float time;
    private readonly Action<float> apply;
    private float passed;
    private LeanTweenType easeType = LeanTweenType.linear;

    /// <summary>
    /// A tween of target (and of destination, when it follows one) that sets its value through
    /// apply from the eased fraction of its time.
    /// </summary>
    internal LTDescr(UnityEngine.Object target, UnityEngine.Object destination, float time, Action<float> apply)
    {
        this.target = target;
        this.destination = destination;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public LTDescr setEaseInOutElastic()
    {
        return setEase(LeanTweenType.easeInOutElastic);
    }

    /// <summary>
    /// Advances the tween and sets its value. True when it has finished or its object is destroyed.
    /// </summary>
    internal bool Advance(float deltaTime)
    {
        if (!target || ((object)destination != null && !destination))
        {
            return true;
        }
        passed += deltaTime;
        if (passed >= time)
        {
            apply(1f);
            return true;
        }
        apply(Ease(passed / time));
        return false;
    }

    /// <summary>
    /// Unclamped interpolation that gives the end value exactly at 1.
    /// </summary>
    internal static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return t == 1f ? to : from + (to - from) * t;
    }

    private float Ease(float t)
    {
        switch (easeType)
        {
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutBack:
                t -= 1;
                return t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1;
            case LeanTweenType.easeInOutBack:
                float s = BackOvershoot * 1.525f;
                t *= 2;
                if (t < 1)
                {
                    return 0.5f * (t * t * ((s + 1) * t - s));
                }
                t -= 2;
                return 0.5f * (t * t * ((s + 1) * t + s) + 2);
            case LeanTweenType.easeInOutElastic:
                t = t * 2 - 1;
                float wave = (float)Math.Sin((t - ElasticPeriod / 4) * 2 * Math.PI / ElasticPeriod);
                if (t < 0)
                {
                    return -0.5f * (float)Math.Pow(2, 10 * t) * wave;
                }
                return 0.5f * (float)Math.Pow(2, -10 * t) * wave + 1;
            default:
                return t;
        }
    }
}

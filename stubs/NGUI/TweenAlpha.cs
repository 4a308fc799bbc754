// Stand-in for NGUI's TweenAlpha (UI library not rebuilt): fades the widget or panel on its object (or the first one below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;
    float mOwnAlpha = 1f;

    UIRect Rect
    {
        get
        {
            if (mRect == null)
            {
                mRect = GetComponent<UIRect>();
                if (mRect == null)
                {
                    mRect = GetComponentInChildren<UIRect>();
                }
            }
            return mRect;
        }
    }

    public float value
    {
        get
        {
            UIRect r = Rect;
            return r != null ? r.alpha : mOwnAlpha;
        }
        set
        {
            UIRect r = Rect;
            if (r != null)
            {
                r.alpha = value;
            }
            else
            {
                mOwnAlpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    // Fades the object from its current alpha to the given one over the duration, after the delay;
    // with no duration the alpha is set at once.
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.delay = delay;
        if (duration <= 0f && delay <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

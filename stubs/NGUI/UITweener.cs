// Stand-in for NGUI's UITweener (UI library not rebuilt): the base of the Tween* components, which move a value over time in the frame loop.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    // Maps the tween's progress (0..1) to the blend between from and to; a straight line when not set.
    public AnimationCurve animationCurve;
    // True: runs on unscaled time, so it still plays while Time.timeScale is 0 (paused popups).
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    // UIPlayTween plays only the tweens of its group.
    public int tweenGroup;
    // Executed when a Once tween reaches its end (after disabling itself).
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // Older NGUI's by-name finish call; kept as a value only, onFinished is what runs.
    public GameObject eventReceiver;
    public string callWhenFinished;

    // Progress, 0 at from and 1 at to.
    float mFactor;
    // +1 playing forward, -1 playing in reverse.
    float mDirection = 1f;
    bool mStarted;
    float mDelayLeft;

    // The frame step: waits out the delay, then moves the progress and applies the value. An
    // enabled tween on an active object therefore plays (forward unless told otherwise).
    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f)
            {
                return;
            }
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }
        float step = duration > 0f ? delta / duration : 1f;
        float next = mFactor + mDirection * step;

        if (style == Style.Loop)
        {
            if (duration <= 0f)
            {
                next = mDirection > 0f ? 1f : 0f;
            }
            else if (next > 1f || next < 0f)
            {
                next -= Mathf.Floor(next);
            }
            mFactor = next;
            Sample(mFactor, false);
            return;
        }
        if (style == Style.PingPong)
        {
            if (next > 1f)
            {
                next = 2f - next;
                mDirection = -1f;
            }
            else if (next < 0f)
            {
                next = -next;
                mDirection = 1f;
            }
            mFactor = Mathf.Clamp01(next);
            Sample(mFactor, false);
            return;
        }

        bool reachedEnd = mDirection > 0f ? next >= 1f : next <= 0f;
        if (reachedEnd)
        {
            mFactor = mDirection > 0f ? 1f : 0f;
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        mFactor = Mathf.Clamp01(next);
        Sample(mFactor, false);
    }

    // Applies the value for a progress factor.
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (animationCurve != null && animationCurve.length > 0)
        {
            val = animationCurve.Evaluate(val);
        }
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play()
    {
        Play(true);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Plays from where the tween is now toward its end (forward) or its start (reverse). At that end
    // already, it finishes in the next frame and runs onFinished again.
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction (from when forward, to when reverse), delay included.
    public void ResetToBeginning()
    {
        mStarted = false;
        mDelayLeft = 0f;
        mFactor = mDirection < 0f ? 1f : 0f;
        OnReset();
    }

    // What ResetToBeginning applies; the start value by default.
    protected virtual void OnReset()
    {
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void SetOnFinished(EventDelegate del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        if (onFinished != null)
        {
            onFinished.Remove(del);
        }
    }

    // Makes (or reuses) the tween of type T on the object, set to play forward from its start over the duration.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mDelayLeft = 0f;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

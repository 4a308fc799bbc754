// Stand-in for NGUI's TweenTransform (UI library not rebuilt): moves, turns and scales the object toward another transform.
using UnityEngine;

public class TweenTransform : UITweener
{
    // Where to start; when not set, where the object was when the tween began moving.
    public Transform from;
    public Transform to;

    bool mHaveStart;
    Vector3 mStartPos;
    Vector3 mStartEuler;
    Vector3 mStartScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null)
        {
            return;
        }
        Vector3 pos;
        Vector3 euler;
        Vector3 scale;
        if (from != null)
        {
            pos = from.position;
            euler = from.eulerAngles;
            scale = from.localScale;
        }
        else
        {
            if (!mHaveStart)
            {
                mHaveStart = true;
                mStartPos = transform.position;
                mStartEuler = transform.eulerAngles;
                mStartScale = transform.localScale;
            }
            pos = mStartPos;
            euler = mStartEuler;
            scale = mStartScale;
        }
        transform.position = pos * (1f - factor) + to.position * factor;
        transform.localScale = scale * (1f - factor) + to.localScale * factor;
        transform.rotation = Quaternion.Slerp(Quaternion.Euler(euler), to.rotation, factor);
    }

    // Forgets the remembered start (the object may be put back before it plays again) and, with a
    // from transform, goes back to it.
    protected override void OnReset()
    {
        mHaveStart = false;
        if (from != null)
        {
            base.OnReset();
        }
    }
}

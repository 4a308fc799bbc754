/*
 * Uses a parent's TweenPosition and TweenScale as the open and close animation for the enclosing
 * UIScene. The first OnEnable only plays the tweens in reverse. Later enables reset the tweens to
 * their start values and play them forward. OnClick plays them in reverse and hides the scene when
 * they finish, or hides it at once if neither tween exists.
 */
using UnityEngine;

public class HideParent : MonoBehaviour 
{
    // 动画Manager
    private TweenPosition _tweenPosition;
    private TweenScale _tweenScale;

    /// <summary>
    /// Becomes true once OnClick has handled a tween. This keeps the second tween from queuing
    /// another Hide callback, and if it is still false after both checks, it means no tween exists.
    /// </summary>
    private bool _shouldTween = false;

    private bool _isFirst = true;

    void Awake()
    {
        if (!_tweenPosition)
        {
            _tweenPosition = GetComponentInParent<TweenPosition>();
        }

        if(!_tweenScale)
        {
            _tweenScale = GetComponentInParent<TweenScale>();
        }
    }

    void OnEnable()
    {
        if(_isFirst)
        {
            _isFirst = false;
            if (_tweenPosition)
            {
                _tweenPosition.PlayReverse();
            }

            if (_tweenScale)
            {
                _tweenScale.PlayReverse();
            }
            return;
        }
        // Clears callbacks queued by an earlier OnClick, so reopening does not call Hide when the
        // forward play finishes.
        Reset();
        if (_tweenPosition)
        {
            // Snapping to the start value first makes the forward play run from the beginning
            // rather than from wherever the last reverse stopped.
            _tweenPosition.transform.localPosition = _tweenPosition.from;
            _tweenPosition.PlayForward();
        }
        if (_tweenScale)
        {
            _tweenScale.transform.localScale = _tweenScale.from;
            _tweenScale.PlayForward();
        }
    }

    void Reset()
    {
        if (_tweenPosition)
        {
            _tweenPosition.onFinished.Clear();
        }

        if (_tweenScale)
        {
            _tweenScale.onFinished.Clear();
        }

        _shouldTween = false;
    }
	public void OnClick()
    {
        if (_tweenPosition)
        {
            if(!_shouldTween)
            {
                _tweenPosition.AddOnFinished(new EventDelegate.Callback(Hide));
            }
            _tweenPosition.PlayReverse();
            _shouldTween = true;
        }

        if(_tweenScale)
        {
            if(!_shouldTween)
            {
                _tweenScale.AddOnFinished(new EventDelegate.Callback(Hide));
            }
            _tweenScale.PlayReverse();
            _shouldTween = true;
        }

        if(!_shouldTween)
        {
            Hide();
        }
    }

    void Hide()
    {
        // Requires a UIScene on this object or on one of its parents.
        this.transform.GetComponentInParent<UIScene>().SetVisible(false);
    }



}

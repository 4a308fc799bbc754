/*
 * Base class for the popup windows. PopupWithId loads the definition and lets the subclass fill
 * its content in Init. It then plays a scale tween from 0.1 to 1, plus a position tween from the
 * source point when one is known. TweenWindowPopdown reverses both tweens and, when the scale
 * tween finishes, hides the window and the manager UI.
 */
using UnityEngine;
using BrareLix;
using DevelopEngine;

public class PopupWindow : MonoBehaviour
{

    private int _curId;

    protected BrareLix.PopupInfo _popupInfo;
    private TweenPosition _tweenPosition;
    private TweenScale _tweenScale;

    private Vector3 _to = Vector3.zero;
    private Vector3 _from = Vector3.zero;

    private float _tweenSpan = 0.3f;

    /// <summary>外部调用方法</summary>
    public void PopupWithId(int id, Transform from)
    {
        // _from is in the manager's local space and keeps its previous value when from is null.
        if (from != null)
        {
            _from = PopupManager.Instance.transform.InverseTransformPoint(from.position);
        }

        _curId = id;
        _popupInfo = PopupManager.Instance.PopupInfos[_curId];
        Init();
        // Reset runs after Init and before the popup, so a CloseWindow handler added by an earlier
        // popdown does not close the window as the new tween finishes.
        Reset();
        TweenWindowPopup();
    }

    /// <summary>
    /// 初始化默认属性
    /// </summary>
    public virtual void Init()
    {
        _tweenPosition = GetComponent<TweenPosition>();

        _tweenScale = GetComponent<TweenScale>();

        gameObject.SetActive(true);
    }
    /// <summary>弹出游戏对象窗口</summary>
    protected void TweenWindowPopup()
    {
        // A zero _from, including a source exactly at the manager's origin, skips the position
        // tween.
        if (_from != Vector3.zero)
        {
            _tweenPosition.from = _from;
            transform.localPosition = _tweenPosition.from;
            _tweenPosition.to = _to;
            _tweenPosition.duration = _tweenSpan;
            _tweenPosition.PlayForward();
        }

        _tweenScale.from = Vector3.one * 0.1f;
        transform.localScale = _tweenScale.from;
        _tweenScale.to = Vector3.one * 1f;
        _tweenScale.duration = _tweenSpan;
        _tweenScale.PlayForward();
    }
    /// <summary>缩下游戏对象窗口</summary>
    protected void TweenWindowPopdown()
    {
        if (_from != Vector3.zero)
        {
            _tweenPosition.PlayReverse();
        }

        _tweenScale.AddOnFinished(new EventDelegate.Callback(CloseWindow));
        _tweenScale.PlayReverse();
    }

    private void CloseWindow()
    {
        gameObject.SetActive(false);
        MonoSingleton<UIManager>.Instance.SetVisible("PopupManager", false);
    }

    /// <summary>清空Tween动作的回调事件</summary>
    private void Reset()
    {
        _tweenScale.onFinished.Clear();
        _tweenPosition.onFinished.Clear();
    }
}

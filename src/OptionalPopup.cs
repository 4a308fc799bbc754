/*
 * Shows a definition's text with confirm and cancel buttons; each button runs the matching
 * PopupManager action and then plays the popdown tween.
 */
using UnityEngine;
using BrareLix;

public class OptionalPopup : PopupWindow {

    public override void Init()
    {
        base.Init();
        transform.Find("_contents").GetComponent<UILabel>().text = _popupInfo.Contents;
        // These handlers are added only once across reuses.
        EventDelegate.Add(transform.Find("_confirmButton").GetComponent<UIButton>().onClick, OnConfirm);
        EventDelegate.Add(transform.Find("_cancelButton").GetComponent<UIButton>().onClick, OnCancel);
    }

    /// <summary>
    /// The action runs before the tween starts, while the manager still holds the stored data.
    /// </summary>
    void OnConfirm()
    {
        PopupManager.Instance.OnConfirm();
        TweenWindowPopdown();
    }

    void OnCancel()
    {
        PopupManager.Instance.OnCancel();
        TweenWindowPopdown();
    }
}

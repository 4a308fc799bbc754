/*
 * Shows a definition's text with a single confirm button, which clears the manager's actions
 * without running them and plays the popdown tween.
 */
using UnityEngine;
using BrareLix;

/// <summary>
/// 有一个确认按钮的测试窗口
/// </summary>
public class PopupPrompt : PopupWindow
{
    public override void Init()
    {
        base.Init();
        transform.Find("_contents").GetComponent<UILabel>().text = _popupInfo.Contents;
        EventDelegate.Add(transform.Find("_confirmButton").GetComponent<UIButton>().onClick, OnConfirm);
    }

    void OnConfirm()
    {
        PopupManager.Instance.Reset();
        TweenWindowPopdown();
    }
}

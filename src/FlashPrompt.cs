/*
 * Shows a definition's text with no buttons, then after two seconds of real time clears the
 * manager's actions and plays the popdown tween.
 */
using UnityEngine;
using System.Collections;
using BrareLix;

public class FlashPrompt : PopupWindow {

    private float _span = 2;

    public override void Init()
    {
        base.Init();
        transform.Find("_contents").GetComponent<UILabel>().text = _popupInfo.Contents;
        StartCoroutine(OnDisappear());
    }



    IEnumerator OnDisappear()
    {
        float timer = _span;
        while(timer>0)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is zero.
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }
        PopupManager.Instance.Reset();
        TweenWindowPopdown();
    }
}

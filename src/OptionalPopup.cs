using UnityEngine;
using BrareLix;

public class OptionalPopup : PopupWindow {

    public override void Init()
    {
        base.Init();
        transform.Find("_contents").GetComponent<UILabel>().text = _popupInfo.Contents;
        // These handlers stack up across reuses, as in the other popups.
        transform.Find("_confirmButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(OnConfirm));
        transform.Find("_cancelButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(OnCancel));
    }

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

using UnityEngine;
using BrareLix;

public class OptionalArgOnePopup : PopupWindow {

	public override void Init()
    {
        base.Init();
        // Splits on the "$1" marker as a whole;
        // the text needs at least two non-empty pieces or the second index throws.
        string[] strArray = _popupInfo.Contents.Split(new string[]{"$1"}, System.StringSplitOptions.RemoveEmptyEntries);
        string topDes = strArray[0];
        string bottomDes = strArray[1];
        transform.Find("Container/_topDes").GetComponent<UILabel>().text = topDes;
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        // PropId and Count must be set through PopupManager.PopupWithId before this window is
        // shown.
        transform.Find("Container/_icon").GetComponent<UISprite>().spriteName = InventoryManager.InventoryItems[PopupManager.Instance.PropId].IconImg;
        transform.Find("Container/_count").GetComponent<UILabel>().text = PopupManager.Instance.Count.ToString();
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        // These handlers are added only once across reuses.
        EventDelegate.Add(transform.Find("_confirmButton").GetComponent<UIButton>().onClick, OnConfirm);
        EventDelegate.Add(transform.Find("_cancelButton").GetComponent<UIButton>().onClick, OnCancel);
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

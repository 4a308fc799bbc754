using UnityEngine;
using BrareLix;

public class OptionalArgOnePopup : PopupWindow {

	public override void Init()
    {
        base.Init();
        // Splits on both '$' and '1' as single characters, so any '1' in the text also cuts it;
        // the text needs at least two non-empty pieces or the second index throws.
        string[] strArray = _popupInfo.Contents.Split(new char[]{'$', '1'}, System.StringSplitOptions.RemoveEmptyEntries);
        string topDes = strArray[0];
        string bottomDes = strArray[1];
        transform.Find("Container/_topDes").GetComponent<UILabel>().text = topDes;
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        // PropId and Count must be set through PopupManager.PopupWithId before this window is
        // shown.
        transform.Find("Container/_icon").GetComponent<UISprite>().spriteName = InventoryManager.InventoryItems[PopupManager.Instance.PropId].IconImg;
        transform.Find("Container/_count").GetComponent<UILabel>().text = PopupManager.Instance.Count.ToString();
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        // Handlers are added on every Init without being cleared, so a window reused several times
        // fires each one once per earlier popup.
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

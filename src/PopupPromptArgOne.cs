using UnityEngine;
using BrareLix;

public class PopupPromptArgOne : PopupWindow {

    public override void Init()
    {
        base.Init();
        // Same split rule as OptionalArgOnePopup: every '1' in the text is also a separator.
        string[] strArray = _popupInfo.Contents.Split(new char[] { '$', '1' }, System.StringSplitOptions.RemoveEmptyEntries);
        string topDes = strArray[0];
        string bottomDes = strArray[1];
        transform.Find("Container/_topDes").GetComponent<UILabel>().text = topDes;
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        transform.Find("Container/_icon").GetComponent<UISprite>().spriteName = InventoryManager.InventoryItems[PopupManager.Instance.PropId].IconImg;
        transform.Find("Container/_count").GetComponent<UILabel>().text = PopupManager.Instance.Count.ToString();
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        transform.Find("_confirmButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(OnConfirm));
    }

    void OnConfirm()
    {
        // There is no cancel button, so only the confirm callback can run.
        PopupManager.Instance.OnConfirm();
        TweenWindowPopdown();
    }
}

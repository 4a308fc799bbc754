/*
 * Shows a definition's text split around its "$1" marker, with the item icon and count stored in
 * PopupManager placed between the two parts, and one confirm button that runs the confirm action.
 */
using UnityEngine;
using BrareLix;

public class PopupPromptArgOne : PopupWindow {

    public override void Init()
    {
        base.Init();
        // The text is split at the "$1" placeholder only.
        string[] strArray = _popupInfo.Contents.Split(new string[] { "$1" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Example: "Gain $1 now" gives "Gain " and " now"; without a marker, strArray[1] throws.
        string topDes = strArray[0];
        string bottomDes = strArray[1];
        transform.Find("Container/_topDes").GetComponent<UILabel>().text = topDes;
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        // PopupManager.Instance.PropId must be a key of InventoryManager.InventoryItems.
        transform.Find("Container/_icon").GetComponent<UISprite>().spriteName = InventoryManager.InventoryItems[PopupManager.Instance.PropId].IconImg;
        transform.Find("Container/_count").GetComponent<UILabel>().text = PopupManager.Instance.Count.ToString();
        transform.Find("Container/_bottomDes").GetComponent<UILabel>().text = bottomDes;
        EventDelegate.Add(transform.Find("_confirmButton").GetComponent<UIButton>().onClick, OnConfirm);
    }

    void OnConfirm()
    {
        PopupManager.Instance.OnConfirm();
        TweenWindowPopdown();
    }
}

/*
 * Shows a purchase-result popup whose title and description are picked by an integer id, and
 * handles its two buttons. Awake binds the buttons by method-name strings, so renaming
 * OnCancelBtnClick or OnGotoBtnClick breaks the binding. A caller sets ConfirmHandler and then
 * calls PopupInfoShow. The confirm button closes the popup, runs the handler once and clears it;
 * cancel only closes.
 */
using UnityEngine;
using System;

public class FourPackagePopup : MonoBehaviour
{
    public static FourPackagePopup Instance { get; private set; }

    UILabel popupName;
    UILabel popupDes;
    UIButton cancelBtn;
    UIButton gotoBtn;

    /// <summary>
    /// Cleared by Reset after each confirm, so it must be assigned again before every show; a
    /// cancel leaves it set for the next confirm.
    /// </summary>
    public Action ConfirmHandler;

    void Awake()
    {
        Instance = this;
        popupName = transform.Find("Popup/PopupName").GetComponent<UILabel>();
        popupDes = transform.Find("Popup/PopupDes").GetComponent<UILabel>();
        cancelBtn = transform.Find("Popup/PopupCancelBtn").GetComponent<UIButton>();
        gotoBtn = transform.Find("Popup/PopupGotoBtn").GetComponent<UIButton>();

        EventDelegate _eventDelegate = new EventDelegate(this, "OnCancelBtnClick");
        cancelBtn.onClick.Add(_eventDelegate);
        EventDelegate _buyEventDelegate = new EventDelegate(this, "OnGotoBtnClick");
        gotoBtn.onClick.Add(_buyEventDelegate);
    }

    public void PopupInfoShow(int _id)
    {
        gameObject.SetActive(true);
        GetComponent<TweenPosition>().PlayForward();
        // Ids 4 to 7 each set fixed text; any other id leaves whatever text the labels already
        // held.
        switch (_id)
        {
            case 4:
                popupName.text = "月卡";
                popupDes.text = "月卡购买成功，每天返钻75个";
                break;
            case 5:
                popupName.text = "钥匙礼包";
                popupDes.text = "金钥匙×5，银钥匙×10，铜钥匙×20";
                break;
            case 6:
                popupName.text = "波弟成长";
                popupDes.text = "金币×100000，波弟碎片×15";
                break;
            case 7:
                popupName.text = "加成基金";
                popupDes.text = "角色得分加成达到指定加成可获得钻石奖励，最多可得1800个";
                break;
            default:
                break;
        }
    }

    void OnCancelBtnClick()
    {
        gameObject.SetActive(false);
        GetComponent<TweenPosition>().PlayReverse();
    }

    void OnGotoBtnClick()
    {
        gameObject.SetActive(false);
        GetComponent<TweenPosition>().PlayReverse();
        if (ConfirmHandler != null)
        {
            ConfirmHandler();
        }
        Reset();
    }

    void Reset()
    {
        ConfirmHandler = null;
    }
}

/*
 * One of two interchangeable offer screens that JFPanelUI switches between. The OK button and the
 * mask both start billing index "006" and pass OnCloseBtnClick as both callbacks, so success and
 * failure alike hide the screen and call JFPanelUI.StartGame. The close button does the same
 * without billing. Start copies only the alpha of the channel color onto the close label and keeps
 * its RGB.
 */
using UnityEngine;

public class JFJiemian1 : MonoBehaviour
{

    UIButton jfOkBtn;
    UIButton jfCloseBtn;
    UILabel jfLabel1;
    UIButton maskBtn;
    
    void Awake()
    {
        jfOkBtn = transform.Find("JFBg/JFOKBtn").GetComponent<UIButton>();
        jfCloseBtn = transform.Find("CloseBtn").GetComponent<UIButton>();
        jfLabel1 = transform.Find("JFBg/Sprite1/JFLabel").GetComponent<UILabel>();
        maskBtn = transform.Find("maskBtn").GetComponent<UIButton>();

        EventDelegate.Add(maskBtn.onClick, OnThisBtnClick);
        EventDelegate.Add(jfOkBtn.onClick, OnThisBtnClick);
        EventDelegate.Add(jfCloseBtn.onClick, OnCloseBtnClick);
    }

    void Start()
    {
        if (jfCloseBtn != null)
        {
            UILabel label1 = jfCloseBtn.transform.Find("Label").GetComponent<UILabel>();
            Color openApkColor = ChannelManager.Instance.GetBlackApkColor();
            Color color = new Vector4(label1.color.r, label1.color.g, label1.color.b, openApkColor.a);
            label1.color = color;
        }
    }

    void OnThisBtnClick()
    {
        // 购买请求
        BillManager.Instance.BillingWithIndex("006", OnCloseBtnClick, OnCloseBtnClick);
    }

    void OnCloseBtnClick()
    {
        gameObject.SetActive(false);
        JFPanelUI.Instance.StartGame();
    }

    void OnEnable()
    {
        // Applied again on every enable, because JFPanelUI hides and shows this screen repeatedly.
        jfLabel1.color = ChannelManager.Instance.GetBlackApkColor();
    }
}

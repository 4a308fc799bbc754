/*
 * Same flow as JFJiemian1 with a different layout: the close button sits under JFBg and the label
 * at the root. OK and mask both bill index "006", and every outcome, like the close button, hides
 * the screen and calls JFPanelUI.StartGame. Start gives the close label the channel color's alpha,
 * and OnEnable recolors the main label each time.
 */
using UnityEngine;

public class JFJiemian2 : MonoBehaviour
{

    UIButton jfOkBtn;
    UIButton jfCloseBtn;
    UILabel jfLabel2;
    UIButton maskBtn;
    
    void Awake()
    {
        jfOkBtn = transform.Find("JFBg/JFOKBtn").GetComponent<UIButton>();
        jfCloseBtn = transform.Find("JFBg/CloseBtn").GetComponent<UIButton>();
        jfLabel2 = transform.Find("JFLabel").GetComponent<UILabel>();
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
        jfLabel2.color = ChannelManager.Instance.GetBlackApkColor();
    }
}

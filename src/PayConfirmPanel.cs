/*
 * A payment confirmation popup. The confirm button starts billing for item "001" and reports
 * success or failure through PopupText, while the close button just hides the panel.
 */
using UnityEngine;
using System;

public class PayConfirmPanel : MonoBehaviour
{
    private static PayConfirmPanel minstance;
    //付费认证按钮
    public GameObject mPayConfirmBtn;
    //关闭按钮
    public GameObject mCloseBtn;
    public PayConfirmDelegate PayConfirmHandle;
    public PaySussessCallBackDelegate PaySussessCallBackHandle;
    public static PayConfirmPanel Instance
    {
        get { return minstance; }
        set { minstance = value; }
    }
    void Awake()
    {
        minstance = this;
    }
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(mPayConfirmBtn).onClick = OnPayConfirmBtn;
        UIEventListener.Get(mCloseBtn).onClick = OnCloseBtn;

        // The panel is hidden only after both button listeners are attached, so they are already
        // in place when it is shown later.
        gameObject.SetActive(false);
    }

    void OnPayConfirmBtn(GameObject go)
    {
        // Neither callback hides the panel, so it stays open after the result message.
        BillManager.Instance.BillingWithIndex(
                 "001",
                 new Action(OnBillingSuccess),
                 new Action(OnBillingFail)
                 );

    }

    void OnCloseBtn(GameObject go)
    {
        gameObject.SetActive(false);
    }
     void OnBillingSuccess()
    {
        PopupText._instance.InstanceText("充值成功");
    }
     void OnBillingFail()
    {
        PopupText._instance.InstanceText("充值失败");
    }
    public delegate void PayConfirmDelegate();
    public delegate void PaySussessCallBackDelegate();
}

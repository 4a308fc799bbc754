using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using System;
#endif

public class UnipayManager : MonoBehaviour {

    public static UnipayManager Instance { get; private set; }

    void Awake() {
        Instance = this;
    }

    AndroidJavaClass klass;

    private System.Action initResultAction;

    public void InitUnipay(System.Action callback)
    {
        this.initResultAction = callback;
        this.InitResult();
    }

    private void InitResult()
    {
        if (this.initResultAction != null)
        {
            this.initResultAction();
        }
    }

    public delegate void OnBillingDelegate(string result);
    OnBillingDelegate billCallback;

    public void UnipayOffline(string index, OnBillingDelegate callback)
    {
        Debug.Log("[UnipayManager] UnipayOffline>> index="+index);
        this.billCallback = callback;
        //这里调用ADAPTER的POINTBUY游戏消费过程：
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("u3dCallBilling",this.gameObject.name,"OnBillResult",index);
    }

    private void OnBillResult(string result)
    {
        if (this.billCallback != null)
        {
            this.billCallback(result);
        }
    }
}

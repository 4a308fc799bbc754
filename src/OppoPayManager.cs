/*
 * Sends payment and exit requests to the current Android activity through AndroidJavaClass.
 * OppoBillWithIndex maps an index to a product name and calls the activity's u3dCallBilling,
 * naming OnBillResult on this GameObject as the reply target. OnBillResult prefixes the result and
 * passes it to the stored callback. Init needs no platform work, so its callback runs
 * synchronously.
 */
using UnityEngine;
using System.Collections.Generic;
using Fu;

public class OppoPayManager : MonoBehaviour {

    public static OppoPayManager Instance { get; set; }
    private System.Action initResultAction;

    void Awake() {
        Instance = this;
    }

    public void InitOppoPay(System.Action callback)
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

    //oppo
    public delegate void OnBillingDelegate(string result);
    /// <summary>
    /// Only the latest callback is kept, so overlapping bills all report through the newest one.
    /// </summary>
    OnBillingDelegate billCallback;
    public void OppoBillWithIndex(string index, OnBillingDelegate callback)
    {
        this.billCallback = callback;
        // An index outside "001" to "010" throws KeyNotFoundException before any Java call is
        // made.
        string productName = OppoIndexConverter.IndexToAlias[index];
        Debug.Log("[OppPayManager] OppoPay>> index=" + index+", productName="+ productName);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("u3dCallBilling", this.gameObject.name, "OnBillResult",productName);
    }

    private void OnBillResult(string result)
    {
        Debug.Log("OnBillResult|" + result);
        if (this.billCallback != null)
        {
            // The prefix tags the source, so a result "x" reaches the callback as "OPPO|x".
            string res = "OPPO|"+result;
            this.billCallback(res);
        }
    }

    public class OppoIndexConverter
    {
        public static Dictionary<string, string> IndexToAlias;


        /// <summary>
        /// Runs once, before IndexToAlias is first used. Adding a duplicate key here would throw.
        /// </summary>
        static OppoIndexConverter() {
            IndexToAlias = new Dictionary<string, string>();
            IndexToAlias.Add("001", "60个钻石");
            IndexToAlias.Add("002", "156个钻石");
            IndexToAlias.Add("003", "330个钻石");
            IndexToAlias.Add("004", "月卡");
            IndexToAlias.Add("005", "钥匙礼包");
            IndexToAlias.Add("006", "波弟成长");
            IndexToAlias.Add("007", "加成基金");
            IndexToAlias.Add("008", "1个钻石");
            IndexToAlias.Add("009", "6个钻石");
            IndexToAlias.Add("010", "复活礼包");
         
        }
        
    }

    //退出游戏
    public void ExitGame()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("u3dCallExitGame");
    }

}

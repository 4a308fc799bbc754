/*
 * Sends billing, more-games and exit requests to the current Android activity through
 * AndroidJavaClass. TelPayWithIndex maps an index to a TOOL alias and calls the activity's
 * u3dCallBilling, naming this GameObject and OnBillResult as the reply target. OnBillResult passes
 * the raw result to the stored callback. InitTelpay does no platform work and runs its callback
 * synchronously.
 */
using UnityEngine;
using System.Collections.Generic;
using Fu;

public class TelpayManager : MonoBehaviour {

    public static TelpayManager Instance { get; set; }

    void Awake() {
        // The last instance to wake becomes Instance.
        Instance = this;
    }

    void Start ()
    {
	
	}

    // Update is called once per frame
    void Update () {
	
	}

    private System.Action initResultAction;

    public void InitTelpay(System.Action callback)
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

    /// <summary>
    /// Holds only the latest callback, so a second TelPayWithIndex before the first result replaces
    /// it.
    /// </summary>
    OnBillingDelegate billCallback;

    public class TelpayIndexConverter
    {
        public static Dictionary<string, string> IndexToAlias;


        /// <summary>
        /// Maps "001" to "010" onto "TOOL1" to "TOOL10", and runs once before IndexToAlias is first
        /// used.
        /// </summary>
        static TelpayIndexConverter() {
            IndexToAlias = new Dictionary<string, string>();
            IndexToAlias.Add("001", "TOOL1");
            IndexToAlias.Add("002", "TOOL2");
            IndexToAlias.Add("003", "TOOL3");
            IndexToAlias.Add("004", "TOOL4");
            IndexToAlias.Add("005", "TOOL5");
            IndexToAlias.Add("006", "TOOL6");
            IndexToAlias.Add("007", "TOOL7");
            IndexToAlias.Add("008", "TOOL8");
            IndexToAlias.Add("009", "TOOL9");
            IndexToAlias.Add("010", "TOOL10");

        }

    }

    public void TelPayWithIndex(string index, OnBillingDelegate callback)
    {
        // An index not in the table throws KeyNotFoundException here, before the callback is
        // stored.
        string productName = TelpayIndexConverter.IndexToAlias[index];

        Debug.Log("[UnipayManager] UnipayOffline>> productName =" + productName);
        this.billCallback = callback;
        //这里调用ADAPTER的POINTBUY游戏消费过程：
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("u3dCallBilling", this.gameObject.name, "OnBillResult", productName);
    }


    /// <summary>
    /// The result is passed on unchanged, with no source prefix added.
    /// </summary>
    private void OnBillResult(string result)
    {
        if (this.billCallback != null)
        {
            this.billCallback(result);
        }
    }

    public void ShowMoreGames()
    {
        // Each call looks up the current activity again instead of caching it.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("u3dCallMoreGame");
    }

    //退出游戏
    public void ExitGame()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("u3dCallExit");
    }

}

/*
 * A scene singleton that wraps the CmBillingAndroid billing SDK. On Android, InitMigupay
 * initializes the SDK and has its result delivered to InitResult by method name; elsewhere the
 * init callback runs at once. BillingWithIndex and MiguPayWithIndex each check the SDK's
 * activation flag for an index and start billing only when that flag is false; otherwise they
 * report failure straight away. Callbacks are held in single fields, so each new request replaces
 * the previous one's callbacks.
 */
using UnityEngine;
using Fu;

public class MiguManager : MonoBehaviour {

    public static MiguManager Instance { get; private set; }

    void Awake() {
        // The last instance to wake becomes Instance.
        Instance = this;
    }

    public delegate void OnBillingDelegate(string result);
    private System.Action initResultAction;

    System.Random _random = new System.Random();
    string _orderId = string.Empty;
    Product product = null;


    void Start()
    {
    }


    public void InitMigupay(System.Action callback) {

        Debug.LogError ("InitMigupay");

        this.initResultAction = callback;

        if (Application.platform == RuntimePlatform.Android) {
            // The SDK gets this GameObject's name and "InitResult" as the receiver of the init
            // result, so that method name must not change.
            CmBillingAndroid.Instance.InitializeApp ("RockDog", string.Empty, string.Empty, string.Empty, gameObject.name, "InitResult");
            CmBillingAndroidDemo.CheckGameBackgroundMusic ();
        } else {
            if (callback != null) {
                callback ();
            }
        }
    }

    public static void CheckGameBackgroundMusic() {
        if (CmBillingAndroid.Instance.IsMusicEnabled()) {
            Debug.Log("IsMusicEnabled=true");
        } else {
            Debug.Log("IsMusicEnabled=false");
        }
    }


    bool isInited = false;
    private void InitResult(string result) {
        // The init callback runs only for the first result. Later InitResult calls are only
        // logged.
        if (!isInited) {
            if (this.initResultAction != null) {
                this.initResultAction();
            }
            isInited = true;
        }
        Debug.LogError ("InitResult="+result);
    }


    /// <summary>
    /// A static variant that always bills code "001" and names a GameObject called "Main Camera" as
    /// the result target, not this component.
    /// </summary>
    public static void Billing(string index) {
        if (
            !CmBillingAndroid.Instance.GetActivateFlag(index) 
           ) {
            CmBillingAndroid.Instance.DoBilling(true, false, "001", string.Empty,"Main Camera", "OnBillingResult");
        }            	
    }

    string currentIndex;

	/// <summary>
	/// Order matters here. currentIndex is set before SetBillingSuccess reads it, and
	/// OnChargeRequest reports the request before the SDK is called.
	/// </summary>
	public void BillingWithIndex(string index,System.Action successCallback=null,System.Action failCallback=null)
    {
        currentIndex = index;
        OnChargeRequest(index);
        Debug.LogError("[MiguManager] BillingById: index=" + index);
        this.SetBillingSuccess(successCallback);
        this.SetBillingFail(failCallback);
        if (
            !CmBillingAndroid.Instance.GetActivateFlag(index)
            )
        {
            Debug.LogError("bill index success,index=" + index);
            CmBillingAndroid.Instance.DoBilling(true, false, index, string.Empty, "MiguManager", "OnBillingResult");
        }
        else
        {
            Debug.LogError("bill index fail,index=" + index);
            // When the index's activation flag is set, failCallback runs at once and the SDK is
            // not called.
            if (failCallback!=null) {
                failCallback();
            }            
        }
    }

    OnBillingDelegate billCallback;
    public void MiguPayWithIndex(string index, OnBillingDelegate callback)
    {
        this.billCallback = callback;
        if (
            !CmBillingAndroid.Instance.GetActivateFlag(index)
            )
        {
            Debug.LogError("bill index success,index=" + index);
            // Here the SDK result is addressed to a GameObject named "CpManager" rather than
            // "MiguManager".
            CmBillingAndroid.Instance.DoBilling(true, false, index, string.Empty, "CpManager", "OnBillingResult");
        }
        else
        {
            Debug.LogError("bill index fail,index=" + index);
            // A built result for an already activated index: "003" gives "003|2|no item".
            string result = index + "|2|no item";
			if (callback != null) {
				callback(result);
			}	
        }
    }

    /// <summary>
    /// Receives the result named in BillingWithIndex and forwards the raw string to the last
    /// callback set by MiguPayWithIndex.
    /// </summary>
    void OnBillingResult(string result) {

        Debug.LogError ("BillingResult=" + result);

        if (this.billCallback != null) {
            this.billCallback(result);
        }
    }

    System.Action billingSuccessAction;
    void OnBillingSuccess() {
        Debug.LogError("[Migu] Billing success");
        
        if (this.billingSuccessAction != null) {
            this.billingSuccessAction();
        }
    }

    System.Action billingFailAction;
    void OnBillingFail() {
        Debug.LogError("[Migu] Billing fail");
        if (this.billingFailAction != null) {
            this.billingFailAction();
        }
    }


    public static System.Action loginCallback;

    System.Action billingCancelAction;
    void OnBillingCancel() {
        if (this.billingCancelAction != null) {
            this.billingCancelAction();
        }
    }




    private void SetBillingSuccess(System.Action value)
    {
        // Calls OnChargeSuccess with currentIndex whenever a success action is set.
        // BillingWithIndex does this on every call, before billing starts.
        OnChargeSuccess(currentIndex);
        this.billingSuccessAction = null;
        this.billingSuccessAction = value;
    }
    private void SetBillingFail(System.Action value) {
        this.billingFailAction = null;
        this.billingFailAction = value;
    }


    public void SetBillingCancel(System.Action value) {
        this.billingCancelAction = null;
        this.billingCancelAction = value;
    }

    public void ShowMoreGames() {
        CmBillingAndroid.Instance.ShowMoreGames();
    }

    public void ExitWithUi()
    {
        CmBillingAndroid.Instance.ExitWithUI();
    }

    //聚流SDK关联
    private void OnChargeRequest(string index)
    {
        // Each request gets a fresh 10-character random order id, and the product is looked up by
        // index. If no product is found, nothing is reported.
        _orderId = AlvadexTool.Rand.GetRandString(10, false);
        product = ProductManager.Instance.GetProductWithIndex(index);
        if(product != null)
        {
            Engin_TalkingDataGA.Instance.OnChargeRequest(_orderId, product.AndroidName, product.AndroidPrice, "CNY", product.AndroidAmount, ENGIN_PAYMENT_TYPE.Android);
        }
    }

    private void OnChargeSuccess(string index)
    {
        Debug.LogError("OnChargeSuccess>> index=" + index);
  
    }

}

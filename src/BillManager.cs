/*
 * Wraps a payment service reached through MiguManager. Start asks MiguManager to initialise, and
 * the first init result fires the static loginCallback. A purchase stores the product index and
 * its success and fail callbacks, then hands OnBillingResult to MiguManager.MiguPayWithIndex. The
 * reply string is parsed and routed to the success, fail or cancel callback. The callbacks live in
 * instance fields, so each BillingWithIndex call replaces the previous purchase's success and fail
 * handlers.
 */
using System;
using AlvadexTool;
using UnityEngine;

public class BillManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one BillManager wakes, the last one wins.
    /// </summary>
    public static BillManager Instance { get; private set; }

    void Awake()
    {
        BillManager.Instance = this;
    }

    void Start()
    {
        InitBilling();
    }

    private bool isInited;

    private void InitBilling()
    {
        MiguManager.Instance.InitMigupay(InitResult);
    }

    void InitResult()
    {
        // Only the first init result reaches OnLoginSuccess and later results are ignored, so
        // loginCallback must be assigned before init completes or it never fires from here.
        if (!isInited)
        {
            OnLoginSuccess();
            isInited = true;
        }
    }

    void OnLoginSuccess()
    {
        if (loginCallback != null)
        {
            Debug.LogError("[BillManager] OnLoginSuccess");
            loginCallback();
        }
    }

    private string _orderId = string.Empty;

    /// <summary>
    /// 计费索引
    /// </summary>
    private string currentIndex;
    /// <summary>
    /// Passing null for a callback clears the one left by an earlier purchase. The cancel callback
    /// is not touched here and stays whatever SetBillingCancel last set.
    /// </summary>
    public void BillingWithIndex(string index, Action successCallback = null, Action failCallback = null)
    {
        Debug.Log("[BillManager] BillingWithIndex " + index);
        currentIndex = index;
        SetBillingSuccess(successCallback);
        SetBillingFail(failCallback);

        MiguManager.Instance.MiguPayWithIndex(index, OnBillingResult);
    }

    void OnBillingResult(string result)
    {
        Debug.LogError("[BillManager] BillingResult=" + result);
        // The reply needs at least one '|', and the status code is the second field: for example
        // "004|1" gives parts[1] = "1", which is SUCCESS.
        string[] parts = result.Split('|');
        switch (parts[1])
        {
            case BillingResult.SUCCESS:
                OnBillingSuccess();
                break;
            case BillingResult.FAILED:
                OnBillingFail();
                break;
            case BillingResult.CANCELLED:
                OnBillingCancel();
                break;
            // Any unlisted code, including NONE ("0"), is handled as a cancel.
            default:
                OnBillingCancel();
                break;
        }
    }

    void OnBillingSuccess() 
    {
        Debug.LogError("[BillManager] Billing success");
        if (BillingSuccessAction != null)
        {
            BillingSuccessAction();
        }
        // currentIndex holds the index of the most recent BillingWithIndex call.
        OnChargeSuccess(currentIndex);
    }

    void OnBillingFail() 
    {
        Debug.LogError("[BillManager] Billing fail");
        if (BillingFailAction != null)
        {
            BillingFailAction();
        }
    }

    void OnBillingCancel() 
    {
        Debug.LogError("[BillManager] Billing cancel");
        if (BillingCancelAction != null)
        {
            BillingCancelAction();
        }
    }

    public void ShowMoreGames()
    {
        MiguManager.Instance.ShowMoreGames();
    }

    public void ExitWithUi()
    {
        MiguManager.Instance.ExitWithUi();
    }

    public class BillingResult
    {
        public const string NONE = "0";
        public const string SUCCESS = "1";
        public const string FAILED = "2";
        public const string CANCELLED = "3";
    }

    /// <summary>
    /// Product indexes as three-digit, zero-padded strings, passed as the index argument of
    /// BillingWithIndex.
    /// </summary>
    public class Products
    {
        public const string DIAMOND_60 = "001";
        public const string DIAMOND_156 = "002";
        public const string DIAMOND_330 = "003";
        public const string MONTH_CARD = "004";
        public const string GIFT_KEY = "005";
        public const string GIFT_BODY = "006";
        public const string BONUS_FUND = "007";
        public const string DIAMOND_1 = "008";
        public const string DIAMOND_10 = "009";
        public const string GIFT_RESURGENCE = "010";
    }

    #region Control
    /// <summary>
    /// Static, so it can be assigned before the BillManager instance exists; OnLoginSuccess calls
    /// it only on the first init result.
    /// </summary>
    public static Action loginCallback;

    /// <summary>
    /// 设置计费成功回调
    /// </summary>
    private Action BillingSuccessAction;
    /// <summary>
    /// 设置计费失败回调
    /// </summary>
    private Action BillingFailAction;
    /// <summary>
    /// 设置计费取消回调
    /// </summary>
    private Action BillingCancelAction;

    private void SetBillingSuccess(Action value)
    {
        BillingSuccessAction = null;
        BillingSuccessAction = value;
    }

    private void SetBillingFail(Action value)
    {
        BillingFailAction = null;
        BillingFailAction = value;
    }

    public void SetBillingCancel(Action value)
    {
        BillingCancelAction = null;
        BillingCancelAction = value;
    }

    private Fu.Product product;
    private void OnChargeRequest(string index)
    {
        // Builds a 10-character random order id and looks up the product; the charge is reported
        // only when the lookup returns a product.
        _orderId = Rand.GetRandString(10, false);
        product = Fu.ProductManager.Instance.GetProductWithIndex(index);
        if (product != null)
        {
            Engin_TalkingDataGA.Instance.OnChargeRequest(_orderId, product.AndroidName, product.AndroidPrice, "CNY",
                product.AndroidAmount, ENGIN_PAYMENT_TYPE.Android);
        }
    }

    private void OnChargeSuccess(string index)
    {
        Debug.LogError("OnChargeSuccess>> index=" + index);
    }
    #endregion
}

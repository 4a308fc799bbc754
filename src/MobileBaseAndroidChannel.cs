/*
 * Routes the shared channel hooks to the CmBillingAndroid singleton. Init sets it up and reports
 * success straight away, and Billing forwards the item index. BillingResult maps the returned
 * status code to success, failure or cancel.
 */
using UnityEngine;

public class MobileBaseAndroidChannel : ZenleRex.ChannelInterface {

    protected override void Init()
    {
        CmBillingAndroid.Instance.InitializeApp();

        CmBillingAndroidDemo.CheckGameBackgroundMusic();
        
        InitSuccess();
    }

    protected override void Billing(string index)
    {
        CmBillingAndroid.Instance.DoBilling(true, true, index, string.Empty, _gameObjectName, _BillingResultScriptMethod);
	}

    protected override void BillingResult(string result)
    {
        // Expects "orderID|status". For example, "A1|3" gives status "3" and so BillingCancel,
        // while any unlisted status counts as failure.
        string[] payParams = result.Split('|');
        string orderID = payParams[0];
        string payResult = payParams[1];
        
        if(payResult == "1")
        {
            BillingSuccess();
        }

        else if(payResult == "2")
        {
            BillingFail();
        }

        else if(payResult == "3")
        {
            BillingCancel();
        }
        
        else
        {
            BillingFail();
        }
	}
	
	protected override void ShowMoreGame()
    {
		CmBillingAndroid.Instance.ShowMoreGames();
	}
	
	protected override void Exit()
    {
		CmBillingAndroid.Instance.ExitWithUI();
	}

}

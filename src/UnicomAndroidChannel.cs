/*
 * Connects the channel hooks to a Java billing class and posts each call to the activity's UI
 * thread. Unlike the other channels, Init does not report success itself. Instead, the SDK is
 * given the object and method names for InitResult, which decides between success and failure.
 */
using UnityEngine;
using ZenleRex;

public class UnicomAndroidChannel : ChannelInterface
{

    AndroidJavaClass klass;

    protected override void Init()
    {
        klass = new AndroidJavaClass("com.unicom.billing.api.UnipayBillingForUnity");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
        {
            klass.CallStatic("init", curActivity, _gameObjectName, _InitResultScriptMethod);
        }));
    }
	
	protected override void InitResult(string result)
    {
		string[] resultParams = result.Split('|');

		// Only field 1 matters: "1" gives InitSuccess and anything else gives InitFail, so "x|0"
		// fails.
		string onlineState = resultParams[1];
		
		if(onlineState == "1")
        {
			InitSuccess();
		}
		
		else
        {
			InitFail();
		}
	}
	
	protected override void Billing(string index)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
        {
            // The index goes to the SDK unchanged, with no alias lookup.
            klass.CallStatic("pay", curActivity, index, _gameObjectName, _BillingResultScriptMethod);
        }));
	}
	
	protected override void BillingResult(string result)
    {
		string[] resultParams = result.Split('|');
		// "1" succeeds, "3" cancels, and "2" or any other code fails.
		string payResult = resultParams[1];
		
		if(payResult == "1")
        {
			BillingSuccess();
		}

		else if(payResult == "3")
        {
			BillingCancel();
		}
		
		else if(payResult == "2")
        {
			BillingFail();
		}
        
        else
        {
            BillingFail();
        }
	}
}

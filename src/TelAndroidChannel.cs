/*
 * Bridges the channel hooks to a Java billing class through Unity's JNI wrappers. Init stores that
 * class in klass, which every later call uses, so Init must run first. Each Java call is posted to
 * the current activity's UI thread. Billing first maps the game's index to an SDK alias through
 * TelpayIndexConverter.
 */
using UnityEngine;

public class TelAndroidChannel : ZenleRex.ChannelInterface
{
    AndroidJavaClass klass;

    protected override void Init()
    {
        klass = new AndroidJavaClass("cn.egame.billing.api.TelBillingForUnity");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // The Java init is only queued on the UI thread here, so InitSuccess can run before the
        // SDK has finished starting.
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
        {
            klass.CallStatic("init", curActivity);
        }));
        InitSuccess();
    }

    protected override void Billing(string index)
    {
        // An unknown index is logged and dropped, so no result callback follows for it.
        if (!TelpayIndexConverter.IndexToAlias.ContainsKey(index))
        {
            Debug.LogError("No Such Billing Index!");
            return;
        }
        string billingAlias = TelpayIndexConverter.IndexToAlias[index];
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate ()
        {
            klass.CallStatic("billing", curActivity, billingAlias, _gameObjectName, _BillingResultScriptMethod);
        }));
    }

    protected override void BillingResult(string result)
    {
        string[] resultParams = result.Split('|');
        // Only the second '|' field is read. Here "0" means success, "1" failure and "2" cancel,
        // which differs from the codes the other channels use; for example, "x|2" cancels.
        string payResult = resultParams[1];

        if (payResult == "0")
        {
            BillingSuccess();
        }

        else if (payResult == "1")
        {
            BillingFail();
        }

        else if (payResult == "2")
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
        // The activity is fetched again on each call rather than kept in a field.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate ()
        {
            klass.CallStatic("moreGame", curActivity);
        }));
    }

    protected override void Exit()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate ()
        {
            klass.CallStatic("exit", curActivity);
        }));
    }
}

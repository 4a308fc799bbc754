/*
 * Bridges the channel interface to a native Android library. Each call fetches the current Unity
 * activity through AndroidJavaClass and passes its raw JNI object to an imported function. Init
 * registers this object's name and init-result method as the listener. Billing maps the game's
 * index to an alias before paying. The result methods parse a JSON reply into the base class's
 * success, fail or cancel calls, and ExitResult quits the application.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class YiJieAndroidChannel:ZenleRex.ChannelInterface {
    /// <summary>
    /// Each import takes the activity's raw JNI object as context; the result methods are named to
    /// the native side as strings.
    /// </summary>
    [DllImport("sfunityoffline")]
    private static extern void onInit(IntPtr context);
    [DllImport("sfunityoffline")]
    private static extern void onInit_listener(IntPtr context, string gameObject, string listener);

    [DllImport ("sfunityoffline")]
    private static extern void onExit (IntPtr context);

    [DllImport ("sfunityoffline")]
    private static extern void onExitWithUI (IntPtr context, string gameObject, string runtimeScriptMethod);

    [DllImport ("sfunityoffline")]
    private static extern void pay (IntPtr context, string id, string gameObject, string runtimeScriptMethod);

    [DllImport ("sfunityoffline")]
    private static extern int isPaid (IntPtr context, string id);

    [DllImport ("sfunityoffline")]
    private static extern void viewMoreGames (IntPtr context);

    [DllImport ("sfunityoffline")]
    private static extern int isMusicEnabled (IntPtr context);

    [DllImport ("sfunityoffline")]
    private static extern void onPause (IntPtr context);

    [DllImport ("sfunityoffline")]
    private static extern void onResume (IntPtr context);

    [DllImport ("sfunityoffline")]
    private static extern void setPaid (IntPtr context, string id);

    [DllImport ("sfunityoffline")]
    private static extern void extend (IntPtr context, string data, string gameObject, string listener);

    protected override void Init() {
		// The using blocks dispose the Java class and activity wrappers once the native call
		// returns.
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
                onInit_listener(activity.GetRawObject(), _gameObjectName, _InitResultScriptMethod);
                int MusicEnableStatus = isMusicEnabled(activity.GetRawObject());
            }
        }
    }

    protected override void InitResult(string result) {
        // A tag other than success ends in InitFail, and so does any exception thrown while
        // parsing or casting the fields.
        try{
            SFJSONObject json = new SFJSONObject(result);
            string tag = (string)json.get ("tag");
            string value = (string)json.get("value");
            if(tag.Equals("success")){
                InitSuccess();
            }else{
                InitFail();
            }
        }catch(Exception e){
            InitFail();
        }
    }

    protected override void Billing(string index) {
        // An unknown index only logs an error, so no billing result method runs for it.
        if( YiJieIndexConverter.IndexToAlias.ContainsKey(index) ) {
            string alias = YiJieIndexConverter.IndexToAlias[index];
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
                    pay(activity.GetRawObject(), alias, _gameObjectName, _BillingResultScriptMethod);
                }
            }
        }else{
            Debug.LogError("No Such Billing Index!");
        }
    }

    protected override void BillingResult(string result){
        try{
            SFJSONObject json = new SFJSONObject(result);
            string result_code = (string)json.get("result");
            string custom_params = (string)json.get("customParams");
            // Result code 0 means success, 1 failure and 2 cancel. Any other code calls none of
            // them, while an exception counts as failure.
            if("0" == result_code){
                this.BillingSuccess();
            }else if("1" == result_code){
                this.BillingFail();
            }else if("2" == result_code){
                this.BillingCancel();
            }
        }catch(Exception e){
            BillingFail();
        }
    }
    
    protected override void ShowMoreGame()
    {
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
                viewMoreGames(activity.GetRawObject());
            }
        }
    }

    protected override void Exit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
                // ExitResult is named here as a string and matches the private method below.
                onExitWithUI(activity.GetRawObject(), _gameObjectName, "ExitResult");
            }
        }
    }

    /// <summary>
    /// Quits whatever the result text holds.
    /// </summary>
    private void ExitResult(string result){
        Application.Quit();
    }
}

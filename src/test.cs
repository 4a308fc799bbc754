/*
 * Registers OnLoginSuccess as MiguManager's login callback in Awake and starts billing "001" from
 * OnTestBtn. ShowLog appends each message to msgLabel when set and logs it.
 */
using UnityEngine;

using UnityEngine.UI;

public class test : MonoBehaviour {
	
	
	public UIButton testAdsBtn;
	public UILabel msgLabel;
	
	void Awake(){
        MiguManager.loginCallback = OnLoginSuccess;
	}
	
	
	void OnTestBtn()
	{
        UnityEngine.Debug.LogError("OnTestBtn>>");
        MiguManager.Billing("001");
	
	}
	
	public void ShowLog(string msg)
	{
		if (msgLabel != null) {
			msgLabel.text += "\n"+msg;
		}
		

		Debug.Log(msg);
	}
	
	public void OnLoginSuccess(){
        UnityEngine.Debug.LogError("[test] OnLoginSuccess");
		ShowLog ("[test] OnLoginSuccess ");
	}
}

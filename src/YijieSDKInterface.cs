/*
 * MonoBehaviour singleton that forwards SDK init, billing, exit and more-games requests to
 * IAPManager. Awake overwrites the instance every time, keeps the object across scene loads and
 * renames it.
 */
using UnityEngine;
using System;
using ZenleRex;

public class YijieSDKInterface : MonoBehaviour
{

	private static YijieSDKInterface _instance;

	private const string CallbackGOName = "SDKInterface";


	public static Action SuccessInitHandler;

	public static Action FailInitHandler;

	public static Action SuccessBillingHandler;

	public static Action FailBillingHandler;

	public static Action CancelBillingHandler;

	private static string _index;

	private string record = string.Empty;
	public bool ShowSDKRecord = true;
	/// <summary>
	/// Logs an error and still returns null when no instance has woken.
	/// </summary>
	public static YijieSDKInterface Instance{
		get{
			if(_instance == null){
				Debug.LogError ("NO YijieSDKInterface");
			}
			return _instance;
		}
	}
    
	void Awake ()
	{
		_instance = this;
		DontDestroyOnLoad (gameObject);
		gameObject.name = CallbackGOName;
	}
	// Use this for initialization
	void Start ()
	{
	}
	void OnGUI ()
	{
		
	}


    //初始化SDK
	public void InitYijieSdk ()
	{
        LoginManager.Instance.ShowLog("[Yijie] InitYijieSdk ");

		// The static handlers are read at this call, so they must be assigned beforehand;
		// reassigning them later does not change what was passed here.
		IAPManager.Instance.Init (SuccessInitHandler, FailInitHandler);
	}


    //获取用户ID
	public long GetUserId ()
	{
		return 0;
	}

    //开始支付
	public void BillingWithIndex (string index)
	{
		// The same rule holds here: the three billing handlers are passed as they stand at this
		// call.
		IAPManager.Instance.Billing (index,SuccessBillingHandler,FailBillingHandler,CancelBillingHandler);
	}


    //退出
	public void ExitWithUi ()
	{
        IAPManager.Instance.Exit();
	}
    
	public void ShowMoreGames ()
	{
        IAPManager.Instance.ShowMoreGame();
	}



}

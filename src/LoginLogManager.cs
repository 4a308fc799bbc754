/*
 * Tracks a user's login-day count in the Bmob table "LoginLogInfo". Start loads the user's last
 * returned row into userLoginLog unless LoginManager is in admin mode, in which case
 * LoginManager.isLoginLogInited is set at once. Otherwise that flag is set when the load callback
 * runs, which happens only if the query does not fail. UpdateUserLoginLog derives a new day count
 * from userLoginLog and LoginManager.currentServerTime, then saves it. An update made before the
 * load finishes starts from 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class LoginLogManager : MonoBehaviour {
	
	public static LoginLogManager Instance { get; private set; }
		
	/// <summary>
	/// Null until a row is loaded or a save succeeds.
	/// </summary>
	public LoginLogInfo userLoginLog;
	/// <summary>
	/// Set once the load callback runs, even when no row was found.
	/// </summary>
	public bool isInitedTime=false;
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		if(LoginManager.Instance.isAdminMode==true){
			LoginManager.Instance.isLoginLogInited=true;
		}
		else
		{
			GetLoginLogInfoCloud(new QueryLoginLogComplete(OnGetLoginLogComplete));

		}
		
			
	}

	void OnGetLoginLogComplete(LoginLogInfo info)
	{
		isInitedTime=true;
		LoginManager.Instance.isLoginLogInited=true;
	}

	public delegate void QueryLoginLogComplete(LoginLogInfo info);

	void GetLoginLogInfoCloud(QueryLoginLogComplete callback=null)
	{
		cn.bmob.io.BmobQuery query = new cn.bmob.io.BmobQuery();
		string userName=LoginManager.Instance.userInfo.userName;
		query.WhereEqualTo("userName", userName);
		// Asks for up to 10000 rows; only the last one returned is used.
		query.Limit(10000);

		LoginManager.Instance.Bmob.Find<LoginLogModel>("LoginLogInfo", query, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				return ;
			}
			
			LoginLogModel model=null;
			
			List <LoginLogModel> sModels = resp.results;
			Debug.Log("FindAllActivityInfoCloud>>返回个数"+sModels.Count);
			foreach(LoginLogModel tmp in sModels)
			{
				print("FindAllActivityInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(tmp));
				model=tmp;
			}
			


			// With no row, userLoginLog keeps its previous value, and the callback still receives
			// it, possibly null.
			if(model!=null)
			{	
				userLoginLog=LoginLogInfo.GetInfoByModel(model);
			}
			if(callback!=null)
			{
				callback(userLoginLog);
			}
			
		}
		);
	}

	//更新登录日志服务器
	void UpdateLoginLogCloud(LoginLogInfo info,QueryLoginLogComplete callback=null)
	{

		LoginLogModel model=null;
		
		cn.bmob.io.BmobQuery query = new cn.bmob.io.BmobQuery();
		string userName=LoginManager.Instance.userInfo.userName;
		query.WhereEqualTo("userName", userName);

		LoginManager.Instance.Bmob.Find<LoginLogModel>("LoginLogInfo", query, (resp, exception) => {
			if(exception != null){
				
				print("查询失败, 失败原因为： " + exception.Message);
				return ;
			}
			
			
		
			
			
			List <LoginLogModel> sModels = resp.results;
			Debug.Log("UpdateLoginLogCloud>>返回个数"+sModels.Count);
			foreach(LoginLogModel tmp in sModels)
			{
				print("UpdateLoginLogCloud>>返回对象： " + AlvadexTool.Util.JsonToString(tmp));
				model=tmp;
			}

			// The saved row carries only userName, loginDays and lastLoginTime.
			LoginLogModel createModel=new LoginLogModel();
			createModel.userName=userName;
			createModel.loginDays=info.loginDays;
			createModel.lastLoginTime=info.lastLoginTime;

			
			if(model!=null)
			{			
				LoginManager.Instance.Bmob.Update ("LoginLogInfo", model.objectId, createModel, (resp2, exception2) => {
					if(exception2 != null){
						
						print("保存失败1, 失败原因为： " + exception2.Message);
						return ;
					}
					// The cached record is changed only after the server save succeeds; an
					// existing object is updated in place rather than replaced.
					if(userLoginLog==null)
					{
						userLoginLog=info;
					}else{
						userLoginLog.loginDays=info.loginDays;
						userLoginLog.lastLoginTime=info.lastLoginTime;
					}
					if(callback!=null)
					{
						callback(userLoginLog);
					}
					print("UpdateLoginLogCloud>>保存成功1, @");
				});
			}
			else
			{
				LoginManager.Instance.Bmob.Create("LoginLogInfo", createModel, (resp2, exception2) => {   
					if(exception2 != null){
						
						print("UpdateLoginLogCloud>>保存失败2, 失败原因为： " + exception2.Message);
						return;
					}
					userLoginLog=info;
					if(callback!=null)
					{
						callback(info);
					}
					print("UpdateLoginLogCloud >>保存成功2, @" + resp2.createdAt );
				});
			}
			
			
		}
		);
		
	}

	public void UpdateUserLoginLog(QueryLoginLogComplete callback=null)
	{
		LoginLogInfo tmpInfo=new LoginLogInfo();
		DateTime currentDateTime=LoginManager.Instance.currentServerTime;
		tmpInfo.lastLoginTime=currentDateTime;
		// A user with no loaded record starts at 1.
		int tmpLoginDays=0;
		if(userLoginLog==null)
		{
			tmpLoginDays=1;
		}
		else
		{
			// Compares calendar day, month and year of the two DateTime values. For example,
			// loginDays 5 with a last login earlier the same day stays 5, while a login on any
			// other day gives 6, even after a gap of several days.
			if(userLoginLog.lastLoginTime.Day==currentDateTime.Day
			   &&userLoginLog.lastLoginTime.Year==currentDateTime.Year
			   &&userLoginLog.lastLoginTime.Month==currentDateTime.Month){
				tmpLoginDays=userLoginLog.loginDays;
			}else{
				tmpLoginDays=userLoginLog.loginDays+1;
			}
		}
		tmpInfo.loginDays=tmpLoginDays;
		UpdateLoginLogCloud (tmpInfo, callback);
		
	}

}

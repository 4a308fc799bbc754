/*
 * Tracks the current user's sign-in streak and the time a physic reward was last claimed, mirrored
 * in one "SignInInfo" cloud row per userName. Start either creates a first-login record backdated
 * 30 days and then reloads it, or loads the existing row into signInInfo. SignIn works out whether
 * today continues the streak, and UpdateGetPhysic stamps the claim time. Each stores its caller's
 * callback in a field and goes through a private upsert: find by userName, update the last
 * matching row or create one. A completion handler then updates signInInfo and forwards the
 * result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using cn.bmob.api;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.response;
using AlvadexTool;

public class SignInManager : MonoBehaviour
{

	public static SignInManager Instance { get; private set; }

	/// <summary>
	/// Stays null until a load or upsert succeeds, and SignIn treats null as having no record yet.
	/// </summary>
	public SignInInfo signInInfo { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		if (LoginManager.Instance.isAdminMode) {
			return;
		}

		if (LoginManager.Instance.isFirstLogin) {
			// Backdating by 30 days means the first real SignIn matches neither the same day nor
			// the next day of signLastTime, so it starts a fresh streak.
			DateTime firstdt = System.DateTime.Now.AddDays(-30);
			//第一次登录签到30以前
			SignInInfo _info = new SignInInfo();
			_info.signFirstTime = firstdt;
			_info.signLastTime = firstdt;
			_info.lastGetPhysicTime = firstdt;
			UpdateSignInInfoCloud(_info, OnInitSignInComplete);
		} else {
			GetSignInInfoByCloud(OnGetSignInComplete);
		}
	}

	/// <summary>
	/// Reloads from the cloud whether or not the first-login save succeeded.
	/// </summary>
	void OnInitSignInComplete(bool isSuccess, SignInInfo info)
	{
		//初始化
		GetSignInInfoByCloud(OnGetSignInComplete);
	}

	// Update is called once per frame
	void Update()
	{
	

	}

	/// <summary>
	/// On a query error the callback is never called and signInInfo stays unchanged. Otherwise the
	/// callback gets the last matching row, or null when there is none.
	/// </summary>
	void GetSignInInfoByCloud(QueryGetSignInComplete callback = null)
	{
		if (!LoginManager.Instance) {
			Debug.LogError("LoginManager is null");
			return;
		}
        Debug.Log("GetSignInInfoByCloud>>>");
		String uName = LoginManager.Instance.userInfo.userName;
		BmobQuery query = new BmobQuery();
		query.WhereEqualTo("userName", uName);
		LoginManager.Instance.Bmob.Find<SignInModel>("SignInInfo", query, (resp, exception) =>
		{
			if (exception != null) {
				print("查询失败, 失败原因为： " + exception.Message);

			} else {
				SignInModel ret = null;
				List<SignInModel> results = resp.results;
				foreach (SignInModel finUserbmobUser in results) {
					print("GetSignInInfoByCloud>>>签到对象： " + Util.JsonToString(finUserbmobUser));
					ret = finUserbmobUser;
				}
				if (callback != null) {
					callback(ret);
				}

			}
		});
	}

	void OnGetSignInComplete(SignInModel model)
	{
		if(model !=null){
			signInInfo = SignInInfo.GetInfoByModel(model);
		}else{
			Debug.LogWarning("OnGetSignInComplete>>no find");
		}

	}


	/// <summary>
	/// Writes all three timestamps. A failed query returns without calling the callback.
	/// </summary>
	void UpdateSignInInfoCloud(SignInInfo info, QueryUpdateSignInComplete callback = null)
	{
		BmobQuery query = new BmobQuery();
		String uName = LoginManager.Instance.userInfo.userName;
		query.WhereEqualTo("userName", uName);

		SignInModel model = null;
		SignInModel updateMdel = new SignInModel();
		updateMdel.userName = uName;
		updateMdel.signFirstTime = info.signFirstTime;
		updateMdel.signLastTime = info.signLastTime;
		updateMdel.lastGetPhysicTime = info.lastGetPhysicTime;
		LoginManager.Instance.Bmob.Find<SignInModel>("SignInInfo", query, (resp, exception) =>
		{
			if (exception != null) {
				print("查询失败, 失败原因为： " + exception.Message);

			} else {
				List<SignInModel> results = resp.results;
				foreach (SignInModel finUserbmobUser in results) {
					print("UpdateSignInInfoCloud>>返回对象： " + Util.JsonToString(finUserbmobUser));
					model = finUserbmobUser;
				}
				if (model != null) {
					LoginManager.Instance.Bmob.Update("SignInInfo", model.objectId, updateMdel, (RespUp, Except) =>
						{
							if (Except != null) {
								print("保存失败1, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback(false, info);
								}
							} else {
								// With no cached record, the caller's object is adopted and its
								// lastGetPhysicTime is set to signFirstTime, which is the same
								// value for the first-login caller.
								if (signInInfo == null) {
									signInInfo=info;
									signInInfo.lastGetPhysicTime = info.signFirstTime;
								} else {
									signInInfo.signFirstTime = info.signFirstTime;
									signInInfo.signLastTime = info.signLastTime;
									signInInfo.lastGetPhysicTime = info.lastGetPhysicTime;
								}

								if (callback != null) {
									callback(true, info);
								}

								print("UpdateSignInInfoCloud>>保存成功1, @");
							}

						});

				} else {
					Debug.Log("UpdateSignInInfoCloud>>添加一行数据");
					LoginManager.Instance.Bmob.Create("SignInInfo", updateMdel, (RespUp, Except) =>
						{
							if (Except != null) {
								print("保存失败2, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback(false, info);
								}
							} else {
								signInInfo = info;
								if (callback != null) {
									callback(true, info);
								}
								print("UpdateSignInInfoCloud>>保存成功2, @" + RespUp.createdAt);
							}
						});

				}
			}

		});
	}
	
	/// <summary>
	/// Upserts only the two sign times when a row exists, leaving the claim time to
	/// UpdateLastGetCloud.
	/// </summary>
	void UpdateSignInCloud(SignInInfo info, QueryUpdateSignInComplete callback = null)
	{
		BmobQuery query = new BmobQuery();
		String uName = LoginManager.Instance.userInfo.userName;
		query.WhereEqualTo("userName", uName);
		
		SignInModel model = null;
		SignInModel updateMdel = new SignInModel();
		updateMdel.userName = uName;
		updateMdel.signFirstTime = info.signFirstTime;
		updateMdel.signLastTime = info.signLastTime;
		LoginManager.Instance.Bmob.Find<SignInModel>("SignInInfo", query, (resp, exception) =>
		{
			if (exception != null) {
				print("查询失败, 失败原因为： " + exception.Message);
				
			} else {
				List<SignInModel> results = resp.results;
				foreach (SignInModel finUserbmobUser in results) {
					print("UpdateSignInInfoCloud>>返回对象： " + Util.JsonToString(finUserbmobUser));
					model = finUserbmobUser;
				}
				if (model != null) {
					LoginManager.Instance.Bmob.Update("SignInInfo", model.objectId, updateMdel, (RespUp, Except) =>
						{
							if (Except != null) {
								print("保存失败1, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback(false, info);
								}
							} else {
								if (signInInfo == null) {
									// Rebuilds the cache from the found row before applying the
									// new times, so the cached claim time comes from the cloud.
									signInInfo = SignInInfo.GetInfoByModel(model);
								}
								signInInfo.signFirstTime = info.signFirstTime;
								signInInfo.signLastTime = info.signLastTime;
								
								if (callback != null) {
									callback(true, info);
								}
								
								print("UpdateSignInInfoCloud>>保存成功1, @");
							}
							
						});
					
				} else {
					// A newly created row gets a claim time equal to signFirstTime, so all three
					// fields are filled.
					info.lastGetPhysicTime = info.signFirstTime;
					updateMdel.lastGetPhysicTime = info.lastGetPhysicTime;
					LoginManager.Instance.Bmob.Create("SignInInfo", updateMdel, (RespUp, Except) =>
						{
							if (Except != null) {
								print("保存失败2, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback(false, info);
								}
							} else {
									signInInfo = info;
									if (callback != null) {
										callback(true, info);
									}
									print("UpdateSignInInfoCloud>>保存成功2, @" + RespUp.createdAt);
							}
						});
					
				}
			}
			
		});
	}

	/// <summary>
	/// Counterpart of UpdateSignInCloud for the claim time alone.
	/// </summary>
	void UpdateLastGetCloud(SignInInfo info, QueryUpdateSignInComplete callback = null)
	{
		BmobQuery query = new BmobQuery();
		String uName = LoginManager.Instance.userInfo.userName;
		query.WhereEqualTo("userName", uName);
		
		SignInModel model = null;
		SignInModel updateMdel = new SignInModel();
		updateMdel.userName = uName;
		updateMdel.lastGetPhysicTime = info.lastGetPhysicTime;
		LoginManager.Instance.Bmob.Find<SignInModel>("SignInInfo", query, (resp, exception) =>
		{
			if (exception != null) {
				print("查询失败, 失败原因为： " + exception.Message);
				
			} else {
				List<SignInModel> results = resp.results;
				foreach (SignInModel finUserbmobUser in results) {
					print("UpdateSignInInfoCloud>>返回对象： " + Util.JsonToString(finUserbmobUser));
					model = finUserbmobUser;
				}
				if (model != null) {
					LoginManager.Instance.Bmob.Update("SignInInfo", model.objectId, updateMdel, (RespUp, Except) =>
						{
							if (Except != null) {
								print("保存失败1, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback(false, info);
								}
							} else {
								if (signInInfo == null) {
									signInInfo = SignInInfo.GetInfoByModel(model);
								}
								signInInfo.lastGetPhysicTime = info.lastGetPhysicTime;
								
								if (callback != null) {
									callback(true, info);
								}
								
								print("UpdateSignInInfoCloud>>保存成功1, @");
							}
							
						});
					
				} else {
					// For a new row, both sign times are set 30 days before the claim time, so a
					// later SignIn starts a new streak, as with a first login.
					info.signFirstTime = info.lastGetPhysicTime.AddDays(-30);
					info.signLastTime = info.lastGetPhysicTime.AddDays(-30);
					updateMdel.signFirstTime = info.signFirstTime;
					updateMdel.signLastTime = info.signLastTime;
					LoginManager.Instance.Bmob.Create("SignInInfo", updateMdel, (RespUp, Except) =>
						{
							if (Except != null) {
								print("保存失败2, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback(false, info);
								}
							} else {
								signInInfo = info;
								if (callback != null) {
									callback(true, info);
								}
								print("UpdateSignInInfoCloud>>保存成功2, @" + RespUp.createdAt);
							}
						});
					
				}
			}
			
		});
	}

	public void SignIn(DateTime dt, QueryUpdateSignInComplete callback = null)
	{
		
		SignInInfo newInfo = new SignInInfo();
		// The current local time is used in place of the dt argument.
		dt = System.DateTime.Now;
		if (signInInfo == null) {
			Debug.Log("SignIn>>第一次签到，后台还没有记录，添加新纪录");
			newInfo.signFirstTime = dt;
			newInfo.signLastTime = dt;
		} else {
			// Compares only day and month. For example, a last sign-in on March 5 checked again on
			// March 5 reports false and makes no cloud call.
			if (signInInfo.signLastTime.Day == dt.Day && signInInfo.signLastTime.Month == dt.Month) {
				Debug.Log("SignIn>>今天已经已经签到过了>>" + signInInfo.signLastTime.Day);
				if (callback != null) {
					callback(false);
				}
				return;
			} else {
				// Adding one day handles month rollover: a last sign-in on Jan 31 gives Feb 1, so
				// signing in on Feb 1 keeps signFirstTime and extends the streak.
				DateTime lastSignTime = signInInfo.signLastTime.AddDays(1);
				if (lastSignTime.Day == dt.Day && lastSignTime.Month == dt.Month) {
					Debug.Log("SignIn>>昨天签到了，连续签到");
					newInfo.signLastTime = dt;
					newInfo.signFirstTime = signInInfo.signFirstTime;
				} else {
					Debug.Log("SignIn>>昨天没有签到了，不是连续签到");
					newInfo.signFirstTime = dt;
					newInfo.signLastTime = dt;
				}
			}
		}

		// Kept in a field for SignInComplete, so a second SignIn issued before the first finishes
		// replaces the earlier callback.
		signInCompleteDel = callback;
		UpdateSignInCloud(newInfo, SignInComplete);
	}

	private QueryUpdateSignInComplete signInCompleteDel;
	/// <summary>
	/// A successful upsert has already set signInInfo, so it is not null here. The new times are
	/// copied in and the result is forwarded to the stored callback.
	/// </summary>
	void SignInComplete(bool isSuccess, SignInInfo info)
	{
		if (isSuccess) {
			signInInfo.signLastTime = info.signLastTime;
			signInInfo.signFirstTime = info.signFirstTime;
		}
		if (signInCompleteDel != null) {
			signInCompleteDel(isSuccess, info);
		}

	}

	/// <summary>
	/// Stamps the claim with the current local time.
	/// </summary>
	public void UpdateGetPhysic(QueryUpdateSignInComplete callback = null)
	{
		
		SignInInfo newInfo = new SignInInfo();
		DateTime signTime = System.DateTime.Now;
		newInfo.lastGetPhysicTime = signTime;
		updateGetPhysicCompleteDel = callback;
		UpdateLastGetCloud(newInfo, UpdateGetPhysicComplete);
	}

	private QueryUpdateSignInComplete updateGetPhysicCompleteDel;
	/// <summary>
	/// The new claim time is applied to the cache whether or not the save succeeded.
	/// </summary>
	void UpdateGetPhysicComplete(bool isSuccess, SignInInfo info)
	{
		if (signInInfo != null) {
			signInInfo.lastGetPhysicTime = info.lastGetPhysicTime;
		}

		if (updateGetPhysicCompleteDel != null) {
			updateGetPhysicCompleteDel(isSuccess, info);
		}
	}

	public delegate void QueryGetSignInComplete(SignInModel model);

	public delegate void QueryUpdateComplete();

	/// <summary>
	/// Both parameters have defaults, so SignIn can call callback(false) with one argument.
	/// </summary>
	public delegate void QueryUpdateSignInComplete(bool isSuccess = false, SignInInfo info = null);
}

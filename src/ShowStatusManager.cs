/*
 * Loads the rows of the "SignInTime" cloud table once at start into a map keyed by module name,
 * then raises LoginManager's isShowStatusInited flag. The flag is raised whether the query fails
 * or succeeds, so a set flag does not mean the map is filled. GetSignInShowTime reads the "SignIn"
 * entry and falls back to the current local time when it is missing.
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

public class ShowStatusManager : MonoBehaviour
{

	public static ShowStatusManager Instance { get; set; }

	public Dictionary<string, SignInTimeInfo> showStatusDict = new Dictionary<string, SignInTimeInfo>();

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		GetShowStatusByCloud(OnGetShowStatusCallback);
	}

	void OnGetShowStatusCallback()
	{
		LoginManager.Instance.isShowStatusInited = true;
	}

	void AddShowStatus(SignInTimeInfo info)
	{
		// The first row seen for a module wins, and later rows with the same module are ignored.
		if (!showStatusDict.ContainsKey(info.module)) {
			showStatusDict.Add(info.module, info);
		}
	}

	public SignInTimeInfo GetShowStatus(String module)
	{
		SignInTimeInfo tmpInfo = null;
		showStatusDict.TryGetValue(module, out tmpInfo);
		return tmpInfo;
	}

	void GetShowStatusByCloud(Action callback = null)
	{
		BmobQuery query = new BmobQuery();
		query.Count();
		LoginManager.Instance.Bmob.Find<SignInTimeModel>("SignInTime", query, (resp, exception) =>
		{
			if (exception != null) {
				print("查询失败, 失败原因为： " + exception.Message);
				if (callback != null) {
					callback();
				}

			} else {
				List<SignInTimeModel> results = resp.results;
				foreach (SignInTimeModel finUserbmobUser in results) {
					SignInTimeInfo info = SignInTimeInfo.GetInfoByModel(finUserbmobUser);
					AddShowStatus(info);
				}
				if (callback != null) {
					callback();
				}
			}
		});
	}

	public DateTime GetSignInShowTime()
	{
		SignInTimeInfo info = GetShowStatus("SignIn");
		if (info != null) {
			return info.showTime;
		} else {
			return DateTime.Now;
		}
	}

}

/*
 * Keeps an in-memory map of role records, keyed by role id, for the logged-in account and keeps it
 * in step with the "RoleInfo" cloud table through LoginManager's Bmob client. GetRoleInfoByCloud
 * replaces the whole map with the account's rows. UpdateRoleInfoCloud looks for the row matching
 * both account and id, then updates it or creates it and refreshes the map entry. On first login,
 * InitRoleInfo seeds one role per key of the "rolein" config and sends each one through
 * UpdateRoleInfoCloud. Instance is assigned in Awake, so other components should reach it only
 * after that.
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
using LitJson;
using AlvadexTool;

public class RoleInfoManager : MonoBehaviour
{

	public static RoleInfoManager Instance { get; set; }
	public RoleInfo curRoleInfo;
	/// <summary>
	/// AddRoleInfo never overwrites an existing id, so replacing an entry means removing it first,
	/// as UpdateRoleInfoCloud does.
	/// </summary>
	public Dictionary<int, RoleInfo> roleInfoDict = new Dictionary<int, RoleInfo>();

	void Awake()
	{
		Instance = this;
		if (LoginManager.Instance.isAdminMode) {
			return;
		}
	}

	// Use this for initialization
	void Start()
	{
		if (LoginManager.Instance.isAdminMode) {
			return;
		}
	}

	// Update is called once per frame
	void Update()
	{
	

	}

	/// <summary>
	/// Does nothing unless this is the first login, so returning players must load their roles with
	/// GetRoleInfoByCloud instead.
	/// </summary>
	public void InitRoleInfo()
	{
		if (LoginManager.Instance.isFirstLogin) {
			InitDefaultRole();
		}
	}

	public void AddRoleInfo(RoleInfo info)
	{

		RoleInfo tmpInfo = null;
		roleInfoDict.TryGetValue(info.id, out tmpInfo);
		if (tmpInfo == null) {
			roleInfoDict.Add(info.id, info);
		}
	}

	public RoleInfo GetRoleInfo(int id)
	{
		RoleInfo tmpInfo = null;
		roleInfoDict.TryGetValue(id, out tmpInfo);
		return tmpInfo;
	}

	public void RemoveRoleInfo(int id)
	{
		RoleInfo tmpInfo = null;
		roleInfoDict.TryGetValue(id, out tmpInfo);
		if (tmpInfo != null) {
			roleInfoDict.Remove(id);
		}
	}

	public delegate void QUpdateRoleInfoComplete();

	/// <summary>
	/// Fetches up to 10000 rows whose userName is the current account. On failure the callback gets
	/// null and the map is left as it was. On success the map is rebuilt and the callback receives
	/// the raw model list.
	/// </summary>
	public void GetRoleInfoByCloud(QueryGetRoleComplete callback = null)
	{

		if (!LoginManager.Instance) {
			Debug.LogError("LoginManager is null");
			return;
		}

		String uName = LoginManager.Instance.curAccount;
		BmobQuery query = new BmobQuery();
		query.WhereEqualTo("userName", uName);
		query.Limit(10000);
		LoginManager.Instance.Bmob.Find<RoleModel>("RoleInfo", query, (resp, exception) =>
		{
			if (exception != null) {
				if (callback != null) {
					callback(null);
				}
				print("查询失败, 失败原因为： " + exception.Message);

			} else {
				List<RoleModel> results = resp.results;
				// The map is cleared only after a successful query, so cloud rows that no longer
				// exist also drop out of it.
				roleInfoDict.Clear();
				foreach (RoleModel finUserbmobUser in results) {
					print("GetRoleInfoByCloud>>>获取的对象为： " + Util.JsonToString(finUserbmobUser));
					RoleInfo info = RoleInfo.GetInfoByModel(finUserbmobUser);
					// Rows that RoleInfo.GetInfoByModel cannot convert are left out of the map but
					// still appear in the list passed to the callback.
					if (info != null) {
						AddRoleInfo(info);
					}
				}
				if (callback != null) {
					callback(results);
				}
			}
		});
	}

	void OnGetRoleComplete(List<RoleModel> list)
	{

	}

	public delegate void QueryGetRoleComplete(List<RoleModel> list);

	public delegate void QueryUpdateRoleComplete(RoleModel model);

	/// <summary>
	/// Upserts one role. The filter matches userName AND id, and the model to write is built before
	/// the query so both the update and create closures can use it. The callback takes no arguments
	/// and runs on both success and failure.
	/// </summary>
	public void UpdateRoleInfoCloud(RoleInfo info, QUpdateRoleInfoComplete callback = null)
	{
		BmobQuery query = new BmobQuery();
		String uName = LoginManager.Instance.curAccount;
		query.WhereEqualTo("userName", uName);
		List<BmobQuery> andQuerys = new List<BmobQuery>();
		BmobQuery query1 = new BmobQuery();
		BmobInt id = info.id;
		query1.WhereEqualTo("id", id);
		andQuerys.Add(query1);
		query.And(andQuerys.ToArray());

		RoleModel model = null;
		RoleModel updateMdel = new RoleModel();
		updateMdel.id = info.id;
		updateMdel.userName = uName;
		updateMdel.nickName = LoginManager.Instance.curNick;
		updateMdel.roleName = info.roleName;

		updateMdel.level = info.level;
		updateMdel.grade = info.grade;
		LoginManager.Instance.Bmob.Find<RoleModel>("RoleInfo", query, (resp, exception) =>
		{
		    if (exception != null) {
				print("查询失败, 失败原因为： " + exception.Message);
				if (callback != null) {
					callback();
				}

			} else {
				List<RoleModel> results = resp.results;
				// If several rows match, the last one in the results is the one updated.
				foreach (RoleModel finUserbmobUser in results) {
					print("FindUser返回对象： " + Util.JsonToString(finUserbmobUser));
					model = finUserbmobUser;
				}
				if (model != null) {
					LoginManager.Instance.Bmob.Update("RoleInfo", model.objectId, updateMdel, (RespUp, Except) =>
						{
						    if (Except != null){
								print("保存失败1, 失败原因为： " + Except.Message);
								if (callback != null) {
									callback();
								}

							} else {
								// A copy goes into the map, so later edits to the caller's object
								// do not change the cached entry.
								RoleInfo newInfo = RoleInfo.Copy(info);
								RemoveRoleInfo(info.id);
								AddRoleInfo(newInfo);
								if (callback != null) {
									callback();
								}
								print("UpdateRoleInfoCloud>>> 保存成功1, @");
							}
						});
				} else {
					Debug.Log("the role no find!");
					// No matching row exists, so a new one is created and the caller's own object,
					// not a copy, is cached.
					LoginManager.Instance.Bmob.Create("RoleInfo", updateMdel, (RespUp, Except) =>
						{
						    if (Except != null){
								if (callback != null) {
									callback();
								}
								print("保存失败2, 失败原因为： " + Except.Message);

							} else {
								AddRoleInfo(info);
								if (callback != null) {
									callback();
								}
								print("保存成功2, @");
							}
						});

				}
			}
		});
	}

	/// <summary>
	/// Builds a level-1 role for each key of the "rolein" config, parsing the key as an int. Only
	/// the DefaultRoleId role gets grade 1. For example, keys "1" and "2" with DefaultRoleId 1 give
	/// role 1 grade 1 and role 2 grade 0. Each upload is started independently and none is awaited.
	/// </summary>
	void InitDefaultRole()
	{
		int firstRoleId = PlayerUpdateInfo.DefaultRoleId;
		List<RoleInfo> roles = new List<RoleInfo>();
		JsonData jsonData = ConfigPool.Instance.GetConfigByName("rolein");
		foreach (string k in jsonData.Keys) {
			int id = Int32.Parse(k);
			RoleInfo info = new RoleInfo();
			info.id = id;
			info.level = 1;
			info.roleName = jsonData[k]["Name"].ToString();
			info.grade = (id == firstRoleId) ? 1 : 0;
			roles.Add(info);
		}

		foreach (RoleInfo info in roles) {
			Debug.Log("InitDefaultRole>>" + info.roleName);
			UpdateRoleInfoCloud(info, null);
		}
	}
}

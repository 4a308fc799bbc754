/*
 * Fetches per-channel version rows from the AndroidVersion cloud table and decides whether the
 * running build, given by Application.version, is older than the channel's latest or counts as its
 * audit build. GetAppVersionByCloud queries the row for the configured channel, caches it in
 * androidVersionDict by channelId, and hands its latestVersion to the stored callback.
 * IsLatestVersion and IsAuditVersion read only that cache, so their answers depend on an earlier
 * fetch having completed. Awake sets the static Instance and keeps the object across scene loads.
 */
using UnityEngine;

using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
using System;
using System.Collections.Generic;

public class VersionManager : MonoBehaviour 
{
	/// <summary>
	/// Its int value is the channelId used for the cloud query and for every cache lookup.
	/// </summary>
	public AppChannel channel;

	//一般当latest不一致时，弹出升级对话框，审核时使用audit
	public VersionInfo appVersionInfo;

	public static string auditVersion;

	//当前渠道的版本信息
	public AndroidVersionInfo currentChannelVersion;

	/// <summary>
	/// 游戏渠道，由服务端保证每个渠道的APK版本不一致
	/// </summary>
	public enum AppChannel
	{
		/// <summary>
		/// These numbers are matched against the channelId column in AndroidVersion, so existing
		/// values must keep their numbers.
		/// </summary>
		normal = 0,				//一般渠道，APP版本最高，原生APK
		yidong = 1,				//移动渠道

		dianxin = 2,			//电信渠道

		liantong = 3,			//联通渠道

		tengxun_yyb = 4,		//腾讯应用宝

		tengxun_qq_llq = 5,		//腾讯手机玩吧

		tengxun_qq_guanjia = 6,	//腾讯qq管家

		zhushou_360 = 7,		//360手机助手

		baidu_zhushou = 8,		//百度手机助手

		baidu_tieba = 9,		//百度贴吧

		baidu_duoku = 10,		//百度多酷

		baidu_zhushou_91 = 11,	//百度91手机助手

		xiaomi = 12,			//小米商场

		uc = 13,				//uc

		lenovo_store = 14,		//联想商店

		lenovo_gamecenter = 15,	//联想gamecenter
	
		huawei = 16,			//华为

		oppo = 17,				//oppo

		vivo = 18,				//vivo

		kupai = 19,				//酷派

		meizu = 20,				//魅族

		jinli = 21,				//金立

		ios=22,					//ios
		

	}

	//以channelId为key存所有渠道版本信息
	public Dictionary<int,AndroidVersionInfo> androidVersionDict=new Dictionary<int, AndroidVersionInfo>();
	#region 静态

	public delegate void GetAPPVersionComplete(string latest);
	
	//获取ios和android版本的code
	public delegate void GetVersionComplete(VersionInfo info);
	
	//获取Android版本list的code
	public delegate void GetAndroidVersionComplete();
	
	//获取Android某个渠道版本的code
	public delegate void GetAndroidVersionByIdComplete(AndroidVersionInfo info);

	/// <summary>
	/// Assigned in Awake, so the last VersionManager to wake becomes Instance; an earlier one is
	/// not destroyed.
	/// </summary>
	public static VersionManager Instance{
		set;
		get;
	}
	#endregion

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{
		ShowVersion();

	}

	void ShowVersion()
	{
		// Looks in the loaded scene for a GameObject named version; if it or its UILabel is
		// missing, nothing is shown.
		GameObject version=GameObject.Find("version");

		if(version!=null){
			UILabel lab=version.GetComponent<UILabel>();

			if(lab!=null)
			{
				lab.text="版本 "+Application.version;
			}
		}
	}

	/// <summary>
	/// Keeps the last AppVersion row in appVersionInfo. On a failed query the callback is not
	/// called, and with no rows it receives the previous appVersionInfo unchanged.
	/// </summary>
	private void GetIosVersionByCloud (GetVersionComplete callback = null )
	{
		Debug.LogError ("GetIosVersionByCloud");

		BmobQuery query = new BmobQuery();
		
		//查询符合条件的数量
		query.Count();
		
		//查询AppVersion表下的数据
		LoginManager.Instance.Bmob.Find<VersionModel> ("AppVersion", query, (resp, exception) =>  {
			if (exception != null) {
				print ("查询失败, 失败原因为： " + exception.Message);
				return;
			}
			
			List<VersionModel> results = resp.results;
			
			foreach (VersionModel version in results) {
				//构造数据
				VersionInfo info = new VersionInfo ();
				info.latestVersion = version.latestVersion;
				info.auditVersion = version.auditVersion;
				info.appUrl = version.appUrl;

				appVersionInfo = info;
			}

			if (callback != null) {
				callback (appVersionInfo);
			}
			
			return;
		});
	}

	/// <summary>
	/// Keeps the first info per channelId, so later fetches for an already cached channel do not
	/// replace the entry that IsLatestVersion and IsAuditVersion read.
	/// </summary>
	private void AddAndroidVersionInfo(AndroidVersionInfo info)
	{

		if(!androidVersionDict.ContainsKey(info.channelId))
		{
			androidVersionDict.Add(info.channelId,info);
		}
	}

	/// <summary>
	/// Returns null when the channel has not been fetched yet.
	/// </summary>
	private AndroidVersionInfo GetAndroidVersionInfo(int channelId)
	{
		AndroidVersionInfo info = null;
		
		androidVersionDict.TryGetValue(channelId,out info);

		return info;
	}

	/// <summary>
	/// Loads every channel row into the cache; the callback runs after both failure and success and
	/// carries no result, so it cannot tell the two apart.
	/// </summary>
	private void GetAndroidVersionByCloud (GetAndroidVersionComplete callback = null)
	{
		BmobQuery query = new BmobQuery ();
		
		//查询符合条件的数量
		query.Count ();
		
		//查询AndroidVersion表下的数据
		LoginManager.Instance.Bmob.Find<AndroidVersionModel> ("AndroidVersion", query, (resp, exception) => {
			if (exception != null) {
				print ("查询失败, 失败原因为： " + exception.Message);

				if (callback != null)
				{
					callback ();
				}

				return;
			}
			
			List<AndroidVersionModel> results = resp.results;
			
			foreach (AndroidVersionModel version in results) {
				//构造数据
				AndroidVersionInfo info = new AndroidVersionInfo ();
				// channelId is a BmobInt and is converted through its text form, which int.Parse
				// must accept.
				info.channelId = int.Parse (version.channelId.ToString ());
				info.channelName = version.channelName;
				info.latestVersion = version.latestVersion;
				info.auditVersion = version.auditVersion;
				info.appUrl = version.appUrl;

				AddAndroidVersionInfo(info);
			}

			if (callback != null) {
				callback ();
			}
			
			return;
		});
	}

	/// <summary>
	/// Queries only rows whose channelId equals id. If several match, the last one returned is
	/// used, and an empty result or a failure hands null to the callback.
	/// </summary>
	private void GetAndroidVersionById (int id, GetAndroidVersionByIdComplete callback = null)
	{
		LoginManager.Instance.ShowLog ("GetAndroidVersionById 1");

		BmobQuery query = new BmobQuery ();
		
		//按渠道id查询
		query.WhereEqualTo ("channelId", id);
		
		//查询符合条件的数量
		query.Count ();
		
		//查询AndroidVersion表下的数据
		LoginManager.Instance.Bmob.Find<AndroidVersionModel> ("AndroidVersion", query, (resp, exception) => {
			if (exception != null) {
				print ("查询失败, 失败原因为： " + exception.Message);

				if (callback != null) {
					callback (null);
				}

				return;
			}
			
			AndroidVersionModel lastVersion = null;
			

			List<AndroidVersionModel> results = resp.results;
			
			foreach (AndroidVersionModel version in results) {
				lastVersion = version;
			}

			AndroidVersionInfo info = null;

			if (lastVersion != null) {
				//构造数据
				info = new AndroidVersionInfo ();
				info.channelId = int.Parse (lastVersion.channelId.ToString ());
				info.channelName = lastVersion.channelName;
				info.latestVersion = lastVersion.latestVersion;
				info.auditVersion = lastVersion.auditVersion;
				info.appUrl = lastVersion.appUrl;

				// Because AddAndroidVersionInfo ignores a channel already cached,
				// currentChannelVersion holds this fetch's row even when the cache keeps an older
				// one.
				AddAndroidVersionInfo(info);

				//记录当前版本信息
				currentChannelVersion = info;
			}
			LoginManager.Instance.ShowLog ("GetAndroidVersionById 4");
			if (callback != null) {
				callback (info);
			}
			
			return;
		});
	}

	/// <summary>
	/// 获取bomb内ASK的最新版本
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void GetAppVersionByCloud (GetAPPVersionComplete callback = null)
	{
		// Only the Android row for the current channel is fetched; the stored callback receives
		// its latestVersion and is not called when the query fails or finds no row.
		LoginManager.Instance.ShowLog ("GetAppVersionByCloud");

		// A second call before the first completes overwrites the stored callback, so only the
		// latest caller is answered.
		getVersionCallback = callback;
		
		//获取android信息
		GetAndroidVersionById ((int)channel, OnAndroidVersionByIdComplete);
	}

	//获取最新版本回调
	private GetAPPVersionComplete getVersionCallback;
	private void OnIosVersionComplete(VersionInfo info)
	{
		if (info != null && getVersionCallback != null)
		{
			getVersionCallback(info.latestVersion);
		}
	}

	private void OnAndroidVersionByIdComplete (AndroidVersionInfo info)
	{
		LoginManager.Instance.ShowLog ("OnAndroidVersionByIdComplete 1 ");

		if (getVersionCallback != null)
		{
			LoginManager.Instance.ShowLog ("OnAndroidVersionByIdComplete 2 channelid=" + (int)channel);

			if (info != null)
			{
				getVersionCallback (info.latestVersion);
			}
		}
	}

	public void VersionUpdate()
	{
		if(IsLatestVersion() == false)
		{
			Debug.Log("当前版本低于最新版本，需要更新");

			AndroidVersionInfo info = GetAndroidVersionInfo((int)this.channel);

			if(info != null && string.IsNullOrEmpty(info.appUrl) == false)
			{
			}
		}
	}

	/// <summary>
	/// Compares dotted versions part by part and pads the shorter one with "0". For example, "1.2"
	/// against "1.2.0" gives 0, and "1.10" against "1.9" gives a positive result since 10 &gt; 9. A
	/// null b counts as older, returning 1.
	/// </summary>
	public static int CompareVersion(string a, string b)
	{
		if (b == null) return 1;
		string[] pa = a.Split('.');
		string[] pb = b.Split('.');
		int n = Math.Max(pa.Length, pb.Length);
		for (int i = 0; i < n; i++)
		{
			string sa = i < pa.Length ? pa[i] : "0";
			string sb = i < pb.Length ? pb[i] : "0";
			int na, nb;
			// Numeric order is used only when both parts parse; otherwise ordinal order applies,
			// so "2" against "beta" is negative because '2' sorts before 'b'.
			int c = (int.TryParse(sa, out na) && int.TryParse(sb, out nb)) ? na.CompareTo(nb) : string.CompareOrdinal(sa, sb);
			if (c != 0) return c;
		}
		return 0;
	}

	/// <summary>
	/// Returns false only when the cached channel row has a latestVersion strictly above
	/// Application.version; with no cached row or a null latestVersion it returns true.
	/// </summary>
	public bool IsLatestVersion()
	{
		Debug.LogError ("IsLatestVersion");

		AndroidVersionInfo info = GetAndroidVersionInfo((int)this.channel);
		if(info != null)
		{
			string latest = info.latestVersion;
			
			Debug.LogError("latest=" + latest + ", current=" + Application.version);

			// This logged value uses plain string comparison, which can disagree with
			// CompareVersion; "1.10" against "1.9" is negative here but positive there.
			Debug.LogError ("compare=" + Application.version.CompareTo (latest));


			if (CompareVersion (Application.version, latest) < 0) {
					return false;
			} else {
					return true;
			}
		}

		//没有记录这个渠道就当做最新版本处理
		return true;
	}
	
	/// <summary>
	/// 判断是否为审核版本，当前版本不低于渠道的审核版本就响应为审核版本
	/// </summary>
	/// <returns><c>true</c>, if audit version was ised, <c>false</c> otherwise.</returns>
	public bool IsAuditVersion()
	{
		// For example, build 1.3.0 with audit 1.3 gives true. A null auditVersion also yields true
		// through CompareVersion returning 1, while a channel not yet cached yields false.
		AndroidVersionInfo info = GetAndroidVersionInfo((int)this.channel);
		
		if(info != null)
		{
			string audit = info.auditVersion;
			if (CompareVersion (Application.version, audit) < 0){
				return false; //不是
			}
			else {
				return true; //审核版本
			}
		}
		return false;
	}
}

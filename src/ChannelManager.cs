/*
 * Loads the settings row for this build's channel id from the Bmob "ChannelInfo" table. From it,
 * it works out whether "black apk" mode is active now, plus its display position and text colour.
 * Start queries by VersionManager's channel. The query callback stores currentChannelInfo, and
 * OnQueryByIdComplete runs InitData, which checks LoginManager.currentServerTime against a date
 * range, a daily time window and a list of allowed weekdays. The getters return what InitData
 * computed, so they hold defaults until that query succeeds. GetAllChannelInfoCloud fills
 * channelDict with every row, and UpdateChannelInfoCloud writes one row back, updating or creating
 * it by channelId.
 */
using UnityEngine;
using System.Collections.Generic;
using cn.bmob.io;
using AlvadexTool;
using System.Security.Cryptography;
using System;
using cn.bmob.http;
using cn.bmob.api;

using cn.bmob.response;
using cn.bmob.exception;

using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;

public class ChannelManager : MonoBehaviour {
	
	
	/// <summary>
	/// Filled only by GetAllChannelInfoCloud; GetChannelInfoByIdCloud clears it without refilling
	/// it.
	/// </summary>
	public Dictionary<int, ChannelInfo> channelDict = new Dictionary<int, ChannelInfo>();
	
	/// <summary>
	/// Null until the id query returns a row; InitData dereferences it without a check.
	/// </summary>
	public ChannelInfo currentChannelInfo;

	public static ChannelManager Instance { get; private set; }

	/// <summary>
	/// Stays false until InitData runs.
	/// </summary>
	private bool isEnableBlackApk = false;
	
	/// <summary>
	/// Defaults to 1, the same fallback GetBlackApkShowPos uses.
	/// </summary>
	private int blackShowPos = 1;

	/// <summary>
	/// Null until InitData runs; IsValidWeekDay treats null or empty as "no valid day".
	/// </summary>
	private List<int> blackApkShowDaysList = null;

	/// <summary>
	/// Whole-day bounds taken from the channel's begin and end dates.
	/// </summary>
	public DateTime duringBeginDate;
	public DateTime duringEndDate;

	/// <summary>
	/// The channel's times of day, placed on the current server date.
	/// </summary>
	public DateTime duringBeginTime;
	public DateTime duringEndTime;

	private Color blackApkColor;

	void Awake () {
		ChannelManager.Instance = this;
	}
	
	
	void Start ()
	{
        GetChannelInfoByIdCloud((int)VersionManager.Instance.channel, OnQueryByIdComplete);
	}


	void OnQueryByIdComplete(ChannelInfo info){

		InitData ();
	}
	
	public delegate void QueryChannelComplete();
	public void GetAllChannelInfoCloud(QueryChannelComplete callback = null){
		
		BmobQuery query = new BmobQuery(); 
		
		LoginManager.Instance.Bmob.Find<ChannelModel>("ChannelInfo", query, (QueryCallbackData<ChannelModel> resp, BmobException exception) =>
        {
            // On failure the method returns without calling back and leaves channelDict as it was.
            if (exception != null)
            {
                MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);

                return;
            }
            List<ChannelModel> lst = resp.results;
            channelDict.Clear();
            if (lst != null)
            {
                foreach (ChannelModel model in lst)
                {
                    ChannelInfo info = ChannelInfo.GetInfoByModel(model);
                    AddChannelInfo(info);
                }
            }
            
            if(callback != null){
				
				callback();
			}
            return;
        });

    }
	public delegate void QueryChannelComplete2(ChannelInfo info);
	public void GetChannelInfoByIdCloud(int id, QueryChannelComplete2 callback = null){
		
		BmobQuery query = new BmobQuery(); 
		query.WhereEqualTo ("channelId", id);
		query.Limit(10000);
		LoginManager.Instance.Bmob.Find<ChannelModel>("ChannelInfo", query, (QueryCallbackData<ChannelModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {
                MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);

                return;
            }
            List<ChannelModel> lst = resp.results;
            channelDict.Clear();
            if (lst != null)
            {
                // Each matching row overwrites currentChannelInfo and triggers the callback, so
                // InitData runs once per row and the last row's settings win. If no row matches,
                // the callback never runs and the getters keep their defaults.
                foreach (ChannelModel model in lst)
                {
                    ChannelInfo info = ChannelInfo.GetInfoByModel(model);

                    currentChannelInfo = info;
                    if (callback != null)
                    {

                        callback(info);
                    }
                }
            }
            

            return;
        });

    }
	public void UpdateChannelInfoCloud(ChannelInfo info){
		
		BmobQuery query = new BmobQuery(); 
		query.WhereEqualTo ("channelId", info.channelId);

		ChannelModel updateMdel = new ChannelModel();
		updateMdel.channelId = info.channelId;
		updateMdel.isBlackApk = info.isBlackApk;
		updateMdel.payPoint1 = info.payPoint1;
		updateMdel.payPoint2 = info.payPoint2;
		updateMdel.payPoint3 = info.payPoint3;
		updateMdel.payPoint4 = info.payPoint4;
		updateMdel.payPoint5 = info.payPoint5;
		updateMdel.payPoint6 = info.payPoint6;
		updateMdel.payPoint7 = info.payPoint7;
		updateMdel.beginTime = info.beginTime;
		updateMdel.endTime = info.endTime;
		updateMdel.textColor = info.textColor;
		updateMdel.showDays = info.showDays;
		LoginManager.Instance.Bmob.Find<ChannelModel>("ChannelInfo", query, (QueryCallbackData<ChannelModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {
                MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);

                return;
            }
            ChannelModel model = null;
            // If several rows share the channelId, the last one in the results is updated.
            foreach (ChannelModel data in resp.results)
            {
                model = data;
            }

            if (model != null)
            {
                LoginManager.Instance.Bmob.Update("ChannelInfo", model.objectId, updateMdel, (UpdateCallbackData resp2, BmobException exception2) =>
                {
                    if (exception2 != null)
                    {
                        MonoBehaviour.print("保存失败1, 失败原因为： " + exception2.Message);
                    }
                });
            }
            else
            {
                // showPos is assigned only on this create path, not when an existing row is
                // updated.
                updateMdel.showPos = info.showPos;
                LoginManager.Instance.Bmob.Create("ChannelInfo", updateMdel, (CreateCallbackData resp2, BmobException exception2) =>
                {
                    if (exception2 != null)
                    {
                        MonoBehaviour.print("保存失败2, 失败原因为： " + exception2.Message);
                    }
                });
            }
        });

    }
	private void AddChannelInfo(ChannelInfo info){
		
		// The guard looks for the same value object rather than checking the channelId key.
		if (!channelDict.ContainsValue (info)) {
			
			channelDict.Add (info.channelId, info);
		}
	}



	public ChannelInfo GetCurrentChannal(){

		return currentChannelInfo;
	}

	private bool IsValidWeekDay(){

		DateTime currentTime = LoginManager.Instance.currentServerTime;

		//黑渠道星期处理
		int currentDay = 0;
		// Maps the weekday to 1 through 7, with Monday as 1 and Sunday as 7. Example: a Wednesday
		// gives 3, which is valid only if the parsed showDays list contains 3.
		DayOfWeek dayOfWeek = currentTime.DayOfWeek;
		switch (dayOfWeek) {
			
		case DayOfWeek.Sunday:
			currentDay = 7;
			break;
			
		case DayOfWeek.Monday:
			currentDay = 1;
			break;
			
		case DayOfWeek.Tuesday:
			currentDay = 2;
			break;
			
		case DayOfWeek.Wednesday:
			currentDay = 3;
			break;
			
		case DayOfWeek.Thursday:
			currentDay = 4;
			break;
			
		case DayOfWeek.Friday:
			currentDay = 5;
			break;
			
		case DayOfWeek.Saturday:
			currentDay = 6;
			break;
			
		default:
			break;
		}


		bool isValid = false;
		if (blackApkShowDaysList != null && blackApkShowDaysList.Count > 0) {
			isValid = blackApkShowDaysList.Contains(currentDay);
		}

		return isValid;
	}

	void InitData(){

		blackApkColor = ChannelInfo.getTextColor (currentChannelInfo.textColor);
		blackShowPos = currentChannelInfo.showPos;

		blackApkShowDaysList = ChannelInfo.GetShowDaysList (currentChannelInfo.showDays);

		DateTime currentTime = LoginManager.Instance.currentServerTime;

		// The range runs from 00:00:01 on beginTime's date to 23:59:59 on endTime's date, so both
		// end days are included.
		duringBeginDate = new DateTime (currentChannelInfo.beginTime.Year, currentChannelInfo.beginTime.Month, currentChannelInfo.beginTime.Day, 00, 00, 01);
		
		
		duringEndDate = new DateTime (currentChannelInfo.endTime.Year, currentChannelInfo.endTime.Month, currentChannelInfo.endTime.Day, 23, 59, 59);


		// Example: beginTime at 09:30:00 and endTime at 18:00:00 give a window from 09:30:00 to
		// 18:00:00 on today's server date.
		duringBeginTime = new DateTime (currentTime.Year, currentTime.Month, currentTime.Day, currentChannelInfo.beginTime.Hour, currentChannelInfo.beginTime.Minute, currentChannelInfo.beginTime.Second);
		
		duringEndTime = new DateTime (currentTime.Year, currentTime.Month, currentTime.Day,  currentChannelInfo.endTime.Hour, currentChannelInfo.endTime.Minute, currentChannelInfo.endTime.Second);
	




		//黑渠道开启已经是否有效性设置判断
		bool isEnableBlackApk = false;
		if (currentChannelInfo.isBlackApk == true) {

			if (currentTime < duringBeginDate || currentTime > duringEndDate) {
				isEnableBlackApk = false;
			} else {
				if (currentTime < duringBeginTime || currentTime > duringEndTime) {
					isEnableBlackApk = false;
				} else {
					isEnableBlackApk = true;
				}
			}
			// The weekday is checked only after both the date range and the time window have
			// passed.
			if (isEnableBlackApk) {
				isEnableBlackApk = IsValidWeekDay ();
			}
		}

		this.isEnableBlackApk = isEnableBlackApk;

	}

	public bool IsEnableBlackApk(){
		
		bool isBlack = false;
		isBlack = isEnableBlackApk;
		
		return isBlack;
	}
	
	public int GetBlackApkShowPos(){
		
		int showPos = 1;
		// Values of 10 or more fall back to 1. Example: 12 returns 1, while 3 returns 3.
		if (blackShowPos < 10) {
			showPos = blackShowPos;
		}
		
		
		return showPos;
	}
	
	public Color GetBlackApkColor(){
		// Holds the default Color until InitData has run.
		return blackApkColor;
	}
}

/*
 * Keeps the logged-in user's diamond month card in step with the Bmob table
 * "DiamondMonthCardInfo", looked up by user name. On Start, unless admin mode is on, it queries
 * that table and OnGetMonthCardComplete stores the converted record in monthCardInfo. BuyNewCard
 * and GetCardDiamond each build a fresh DiamondMonthCardInfo and pass it to
 * UpdateDiamondMonthCardCloud. That method queries again, then either updates the found row or
 * creates a new one, and refreshes monthCardInfo only inside the success callback. Every cloud
 * call is asynchronous, so monthCardInfo lags until its callback runs, and all of them need
 * LoginManager.Instance with userInfo and Bmob ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AlvadexTool;
using cn.bmob.io;
using cn.bmob.api;
using cn.bmob.response;
using cn.bmob.http;
using cn.bmob.json;
using cn.bmob.exception;
/**
 * 钻石月卡管理者
 */
public class DiamondCardManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static DiamondCardManager Instance { get; set; }
    /// <summary>
    /// Set only from a loaded record or after a successful create or update. GetCardDiamond reads
    /// its endDate, and the update branch writes into it.
    /// </summary>
    public DiamondMonthCardInfo monthCardInfo;

    public delegate void QueryMonthCardComplete(List<DiamondMonthCardModel> list);
    public delegate void QueryUpdateComplete();

    void Awake()
    {
        Instance = this;
    }

 	// Use this for initialization
    void Start()
    {
        // In admin mode nothing is loaded, so monthCardInfo keeps whatever value it already had.
        if (LoginManager.Instance.isAdminMode) { return; }
        GetDiamondMonthCardByCloud(OnGetMonthCardComplete);
    }
    public void GetTime(DateTime dt)
    {
    }

    /// <summary>
    /// 请求服务器数据库，获得钻石月卡信息
    /// </summary>
    void GetDiamondMonthCardByCloud(QueryMonthCardComplete callback = null)
    {
        // Uses Unity's object truth test, so a destroyed LoginManager also counts as missing here.
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string userName = LoginManager.Instance.userInfo.userName;

        BmobQuery bquery = new BmobQuery();

        bquery.WhereEqualTo("userName", userName);
        bquery.Count();
        LoginManager.Instance.Bmob.Find<DiamondMonthCardModel>("DiamondMonthCardInfo", bquery, new BmobCallback<QueryCallbackData<DiamondMonthCardModel>>(delegate(QueryCallbackData<DiamondMonthCardModel> resp, BmobException exception)
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                // On failure the callback gets null, which OnGetMonthCardComplete treats as
                // nothing to apply.
                if (callback != null) { callback(null); }
                return;
            }
            List<DiamondMonthCardModel> ulist = resp.results;
            // A null result list ends here without calling the callback at all.
            if (ulist != null)
            {
                foreach (DiamondMonthCardModel item in ulist)
                {
                    print("GetDiamondMonthCardByCloud>>月卡对象为： " + Util.JsonToString(item));
                }
                if (callback != null) { callback(ulist); }
            }
        }));
    }

    void OnGetMonthCardComplete(List<DiamondMonthCardModel> list)
    {
        if (list != null)
        {
            foreach (DiamondMonthCardModel item in list)
            {
                // With several matching rows, the last one that converts to a non-null info
                // replaces the earlier ones.
                DiamondMonthCardInfo temp = DiamondMonthCardInfo.GetInfoByModel(item);
                if (temp != null)
                {
                    monthCardInfo = temp;
                }
            }
        }
    }

    /// <summary>
    /// 更新钻石月卡信息
    /// </summary>
    public void UpdateDiamondMonthCardCloud(DiamondMonthCardInfo info, QueryUpdateComplete callback = null)
    {

        // The log shows info.userName, but the query below filters on the logged-in user's name.
        Debug.Log("UpdateDiamondMonthCardCloud>>" + info.userName);
        DiamondMonthCardModel infoModel = null;

        BmobQuery bquery = new BmobQuery();

        string userName = LoginManager.Instance.userInfo.userName;

        bquery.WhereEqualTo("userName", userName);
        LoginManager.Instance.Bmob.Find<DiamondMonthCardModel>("DiamondMonthCardInfo", bquery, new BmobCallback<QueryCallbackData<DiamondMonthCardModel>>(delegate(QueryCallbackData<DiamondMonthCardModel> resp, BmobException exception)
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            List<DiamondMonthCardModel> ulist = resp.results;

            // Keeps the last row returned. An empty list leaves infoModel null and leads to the
            // create branch.
            foreach (DiamondMonthCardModel item in ulist)
            {
                infoModel = item;
            }

            if (infoModel != null)
            {


                // Only lastGetDate, endDate and dayGet are set on the model sent to the existing
                // row.
                DiamondMonthCardModel infoModel2 = new DiamondMonthCardModel();
                infoModel2.lastGetDate = info.lastGetDate;
                infoModel2.endDate = info.endDate;
                infoModel2.dayGet = info.dayGet;


                LoginManager.Instance.Bmob.Update("DiamondMonthCardInfo", infoModel.objectId, infoModel2, new BmobCallback<UpdateCallbackData>(delegate(UpdateCallbackData resp2, BmobException exception2)
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        // The callback runs on failure as well, so it only means the call
                        // finished, not that it succeeded.
                        if (callback != null) { callback(); }
                        return;
                    }
                    // Locally only lastGetDate and dayGet are copied, while endDate keeps its
                    // loaded value.
                    monthCardInfo.lastGetDate = info.lastGetDate;
                    monthCardInfo.dayGet = info.dayGet;
                    if (callback != null) { callback(); }
                }));
            }
            else
            {
                // No row exists yet, so one is created for the logged-in user with isAbleGet set
                // to true.
                DiamondMonthCardModel infoModel3 = new DiamondMonthCardModel();
                infoModel3.userName = LoginManager.Instance.userInfo.userName;
                infoModel3.startDate = info.startDate;
                infoModel3.endDate = info.endDate;
                infoModel3.lastGetDate = info.lastGetDate;
                infoModel3.dayGet = info.dayGet;
                infoModel3.isAbleGet = true;

                LoginManager.Instance.Bmob.Create("DiamondMonthCardInfo", infoModel3, new BmobCallback<CreateCallbackData>(delegate(CreateCallbackData resp2, BmobException exception2)
                {
                    if (exception2 != null)
                    {
                        print("UpdateDiamondMonthCardCloud>>保存失败2, 失败原因为： " + exception2.Message);
                        if (callback != null) { callback(); }
                        return;
                    }
                    // The caller's info object itself becomes monthCardInfo.
                    monthCardInfo = info;
                    if (callback != null) { callback(); }
                }));
            }
        }));
    }

    public void BuyNewCard(int cardType)
    {
        string userName = LoginManager.Instance.userInfo.userName;

        switch (cardType)
        {
            case 1:
                // Type 1 starts the card now, marks now as the last claim and gives dayGet 30. It
                // saves without waiting for a callback.
                DiamondMonthCardInfo info = new DiamondMonthCardInfo();
                info.startDate = DateTime.Now;
                info.lastGetDate = DateTime.Now;
                info.dayGet = 30;
                UpdateDiamondMonthCardCloud(info);
                break;
            case 2:
                break;
            case 3:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 领取月卡钻石，更新领取日期和剩余天数
    /// </summary>
    public void GetCardDiamond(DateTime getTime, int leftDays)
    {
        // Carries over the current endDate so the update branch does not overwrite it with an
        // unset value. Example: a claim with leftDays 29 sends lastGetDate getTime, dayGet 29 and
        // the stored endDate.
        DiamondMonthCardInfo info = new DiamondMonthCardInfo();

        info.lastGetDate = getTime;
        info.dayGet = leftDays;
        info.endDate = monthCardInfo.endDate;
        DiamondCardManager.Instance.UpdateDiamondMonthCardCloud(info);
    }
}

/*
 * Looks up an editor account in the adminInfo cloud table by account name and caches the match in
 * currentAdminInfo. The callback gets that AdminInfo, or null when the query fails or finds no
 * row.
 */
using UnityEngine;
using cn.bmob.api;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.exception;
using cn.bmob.json;
using AlvadexTool;
using cn.bmob.response;
using System.Collections.Generic;
/// <summary>
/// 编辑人员管理
/// 
/// </summary>
public class AdminInfoManager : MonoBehaviour
{

    /// <summary>
    /// 单例对象
    /// </summary>
    public static AdminInfoManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// Overwritten on each successful lookup; a failed or empty lookup leaves the previous value.
    /// </summary>
    private AdminInfo currentAdminInfo;

    // Update is called once per frame
    void Update()
    {

    }
    public delegate void QueryCompete(AdminInfo info);


    public void GetAdminInfoCloud(string account,QueryCompete callback = null)
    {
        Debug.LogError("GetAdminInfoCloud..");
        AdminModel model = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("account",account);
        LoginManager.Instance.Bmob.Find<AdminModel>("adminInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                Debug.LogError("查询失败, 失败原因为： " + exception.Message);
                if (callback != null) callback(null);
                return;
            }

            List<AdminModel> results = resp.results;

            foreach (var info in results)
            {
                // With several rows for the same account, the last one returned wins.
                model = info;
            }
            if (model == null)
            {
                Debug.LogError("没有找到这个活动信息！");
                if (callback != null) callback(null);

            }
            else
            {
                currentAdminInfo = AdminInfo.GetInfoByModel(model);
                if (callback != null) callback(currentAdminInfo);
            }
        });
    }
}

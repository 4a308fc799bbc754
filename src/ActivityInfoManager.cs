/*
 * Keeps two local caches loaded from Bmob cloud tables: activity definitions keyed by activity id,
 * and the logged-in user's per-activity reward records keyed by activity id. Start fills both
 * caches in parallel unless LoginManager is in admin mode, and a successful activity load sets
 * LoginManager.Instance.isActiveInited. Cloud writes change the local cache only in their success
 * handlers, using remove-then-add because the add helpers never overwrite an existing key. Coin
 * and diamond counters live in PlayerPrefs and are accumulated or wiped depending on whether
 * activity 1004 is inside its begin/end window.
 */
using System.Collections.Generic;
using UnityEngine;
using cn.bmob.http;
using cn.bmob.api;
using cn.bmob.json;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.exception;
using AlvadexTool;
using System;
/// <summary>
/// 用于管理活动信息
/// 
/// 活动表：活动id、名称、内容、描述、开始时间、结束时间
/// 活动信息保存在云上，启动时从云端查询活动信息
/// 
/// 用户领取活动道具表：
/// 1.活动id（用于标识哪个活动）
/// 2.用户最近一次获取道具的时间
/// 3.用户获得的道具
/// </summary>
public class ActivityInfoManager : MonoBehaviour
{
    /// <summary>
    /// Callback types for the cloud calls below; each is invoked from inside a Bmob response
    /// handler, never before the request completes.
    /// </summary>
    public delegate void QueryAllActivityComplete(List<ActivityInfo> list);
    public delegate void QueryUpdateActivityComplete(ActivityInfo info);
    public delegate void QueryClearActivityComplete(int id);
    public delegate void QueryUpdateActivityUserComplete(ActivityUserInfo info);
    public delegate void UpdateComplete();
    /// <summary>
    /// 单例对象
    /// </summary>
    public static ActivityInfoManager Instance { get; private set; }

    void Awake()
    {
        // If several instances exist, Instance points at whichever one ran Awake last.
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // In admin mode neither cache is loaded, so GetActivityInfo returns null for every id, and
        // the init flag is set at once instead of after the activity query.
        if (!LoginManager.Instance.isAdminMode)
        {
            //获取所有的活动信息到本地
            GetAllActivityInfoCloud(OnGetAllActivityComplete);
            //更新前端的活动信息
            GetAllActivityUserInfoCloud(OnGetAllActivityUserComplete);
        }
        else
        {
            LoginManager.Instance.isActiveInited = true;
        }
    }
    void OnGetAllActivityUserComplete()
    {
        // Reads the activity cache that GetAllActivityInfoCloud fills; the two queries started in
        // Start run independently, so if the activity list has not arrived yet this lookup returns
        // null and nothing is cleared.
        ActivityInfo info = ActivityInfoManager.Instance.GetActivityInfo(1004);
        if (info == null) return;
        //当前时间大于结束时间/活动时间未到，删除本地的无限金钱信息
        if (info.beginTime > DateTime.Now || info.endTime <= DateTime.Now)
        {
            // Counters are reset only when at least one is positive, so the PlayerPrefs write is
            // skipped when both are already zero.
            if (GetCoinGet() > 0 || GetDiamondGet() > 0)
            {
                ClearLocalData();
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 活动结束后，记录下信息
    /// </summary>
    /// <param name="info"></param>
    void OnTestEnd(ActivityInfo info)
    {
        // Records item "1001" under the finished activity; UpdateActiveUser appends it to any
        // items already stored for that activity.
        UpdateActiveUser(info.id, DateTime.Now, "1001");
    }

    void OnGetAllActivityComplete(List<ActivityInfo> list)
    {
        // Both flags become true only when the activity query succeeds; on a query error
        // GetAllActivityInfoCloud never calls back, so they keep their previous values.
        isFirstInit = true;
        LoginManager.Instance.isActiveInited = true;
    }

    /// <summary>
    /// 保存活动到云上
    /// </summary>
    /// <param name="info"></param>
    public void UpdateActivityInfoCloud(ActivityInfo info, QueryUpdateActivityComplete callback = null)
    {
        // Holds the last row returned for this id; when several rows share the id, only that last
        // one is updated.
        ActivityModel model = null; //是否在服务器是否已经保存了这个id
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("id", info.id);
        LoginManager.Instance.Bmob.Find<ActivityModel>("ActivityInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                // The callback receives the same info object whether the query, update or create
                // succeeded or failed.
                if (callback != null) callback(info);
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<ActivityModel> results = resp.results;
            if (results != null)
            {
                foreach (var item in results)
                {
                    print("UpdateActivityInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }
            }

            // A fresh model carries the six activity fields; the existing row is addressed
            // separately through model.objectId in Update.
            ActivityModel m = new ActivityModel();
            m.id = info.id;
            m.name = info.name;
            m.content = info.content;
            m.describe = info.describe;
            m.beginTime = info.beginTime;
            m.endTime = info.endTime;

            if (model != null)
            {

                LoginManager.Instance.Bmob.Update("ActivityInfo", model.objectId, m, (resp2, exception2) =>
                  {
                      if (exception2 != null)
                      {
                          print("保存失败1, 失败原因为： " + exception2.Message);
                          if (callback != null) callback(info);
                          return;

                      }
                      // Remove then add is required because AddActivityInfo ignores an id already
                      // present; add alone would keep the old cached object.
                      RemoveActivityInfo(info.id);
                      AddActivityInfo(info);
                      if (callback != null) callback(info);
                  });
            }
            else
            {
                LoginManager.Instance.Bmob.Create("ActivityInfo", m, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        if (callback != null) callback(info);
                        return;
                    }

                    // If this id is somehow already cached, AddActivityInfo leaves the cached
                    // object unchanged.
                    AddActivityInfo(info);
                    if (callback != null) callback(info);


                });


            }
        });
    }

    /// <summary>
    /// 从云上获取活动
    /// </summary>
    /// <param name="callback"></param>
    public void GetAllActivityInfoCloud(QueryAllActivityComplete callback = null)
    {

        BmobQuery query = new BmobQuery();
        // One query of up to 10000 rows is requested, and the cache is rebuilt from that result
        // alone.
        query.Limit(10000);
        LoginManager.Instance.Bmob.Find<ActivityModel>("ActivityInfo", query, (resp2, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<ActivityModel> results = resp2.results;
            // The cache is cleared only after a successful response, so a failed query leaves the
            // previous entries in place.
            activityInfoDict.Clear();
            List<ActivityInfo> retList = new List<ActivityInfo>();
            if (results != null)
            {
                foreach (var model in results)
                {
                    // Example: cloud rows with ids 1001 and 1004 leave activityInfoDict with
                    // exactly those two keys and retList with the same two objects in cloud order;
                    // if two rows share an id, the dictionary keeps the first while retList holds
                    // both.
                    var info = ActivityInfo.GetInfoByModel(model);
                    AddActivityInfo(info);
                    retList.Add(info);
                }
            }
            if (callback != null) callback(retList);
        });
    }

    /// <summary>
    /// 一个活动的信息【暂时忽略】
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    void GetActivityInfoCloud(int id, QueryUpdateActivityComplete callback = null)
    {
        ActivityModel model = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("id", id);
        LoginManager.Instance.Bmob.Find<ActivityModel>("ActivityInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null) callback(null);
                return;
            }

            List<ActivityModel> results = resp.results;

            foreach (var info in results)
            {
                // The last matching row wins.
                model = info;
            }
            if (model == null)
            {
                Debug.Log("没有找到这个活动信息！");
                if (callback != null) callback(null);

            }
            else
            {
                // Removing first lets the freshly read model replace the cached object, since
                // AddActivityInfo never overwrites.
                RemoveActivityInfo(id);
                var info = ActivityInfo.GetInfoByModel(model);
                AddActivityInfo(info);
                if (callback != null) callback(info);
            }
        });
    }

    /// <summary>
    /// 删除一个活动信息
    /// </summary>
    /// <param name="id"></param>
    public void ClearActivityInfoCloud(int id, QueryClearActivityComplete callback = null)
    {
        ActivityModel model = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("id", id);
        LoginManager.Instance.Bmob.Find<ActivityModel>("ActivityInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                // A failed query returns without calling the callback or touching the cache.
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<ActivityModel> results = resp.results;
            // The callback runs once, after every delete has completed; the local cache entry is
            // removed only when all deletes succeed.
            Debug.Log("FindAllActivityInfoCloud>>返回个数" + results.Count);
            // pending and failed are captured by every delete lambda, so the last completion sees
            // the combined result. Example: two rows, the first delete fails and the second
            // succeeds; pending goes 2, 1, 0, failed is true, the cache entry stays and
            // callback(id) runs once. With no rows the cache entry is dropped and the callback
            // runs at once.
            int pending = results.Count;
            bool failed = false;
            if (pending == 0)
            {
                RemoveActivityInfo(id);
                if (callback != null) callback(id);
                return;
            }

            foreach (var info in results)
            {
                LoginManager.Instance.Bmob.Delete("ActivityInfo", info.objectId, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        // A failed delete keeps the local entry.
                        failed = true;
                    }
                    pending--;
                    if (pending > 0) return;
                    if (!failed) RemoveActivityInfo(id);
                    if (callback != null) callback(id);
                });
            }
        });
    }

    /// <summary>
    /// 活动用户信息
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    void UpdateActivityUserInfoCloud(ActivityUserInfo info, QueryUpdateActivityUserComplete callback = null)
    {
        ActivityUserModel model = null;
        BmobQuery query = new BmobQuery();
        // Rows are matched on both the logged-in userName and the activityId, so different users'
        // records for the same activity are kept apart; the last matching row is the one updated.
        string userName = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("userName", userName);
        List<BmobQuery> ands = new List<BmobQuery>();
        BmobQuery q1 = new BmobQuery();
        q1.WhereEqualTo("activityId", info.activityId);
        ands.Add(q1);
        query.And(ands.ToArray());
        LoginManager.Instance.Bmob.Find<ActivityUserModel>("ActivityUserInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null) callback(null);
                return;
            }

            List<ActivityUserModel> results = resp.results;

            foreach (var aui in results)
            {
                print("UpdateActivityUserInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(aui));

                model = aui;
            }
            // aInfo is the cloud payload built from info; the local cache changes only after the
            // server accepts it.
            var aInfo = new ActivityUserModel();
            aInfo.userName = userName;
            aInfo.activityId = info.activityId;
            aInfo.name = info.name;
            aInfo.lastTime = info.lastTime;
            aInfo.itemsGot = info.itemsGot;

            if (model != null)
            {

                LoginManager.Instance.Bmob.Update("ActivityUserInfo", model.objectId, aInfo, (resp2, exception2) =>
                 {
                     if (exception2 != null)
                     {
                         print("保存失败1, 失败原因为： " + exception2.Message);
                         if (callback != null) callback(null);
                         return;
                     }
                     //修改本地数据
                     ActivityUserInfo uinfo = GetActiveUserInfo(info.activityId);
                     if (uinfo == null)
                     {
                         UnityEngine.Debug.Log("异常：ActivityUserInfo...");
                         AddActivityUserInfo(info);
                     }
                     else
                     {
                         // The cached object is mutated in place rather than replaced, so code
                         // holding a reference from GetActiveUserInfo sees the new lastTime and
                         // itemsGot.
                         uinfo.lastTime = info.lastTime;
                         uinfo.itemsGot = info.itemsGot;
                     }

                     if (callback != null) callback(uinfo);
                 });
            }
            else
            {
                aInfo.itemsGot = info.itemsGot;
                LoginManager.Instance.Bmob.Create("ActivityUserInfo", aInfo, (resp2, exception2) =>
                 {
                     if (exception2 != null)
                     {
                         if (callback != null) callback(null);
                         print("UpdateActivityUserInfoCloud>>保存失败2, 失败原因为： " + exception2.Message);
                         return;
                     }
                     // The caller's info object itself is cached, keyed by its activityId.
                     AddActivityUserInfo(info);
                     if (callback != null) callback(info);

                     print("UpdateActivityUserInfoCloud >>保存成功2, @" + resp2.createdAt);
                 });

            }
        });

    }

    /// <summary>
    /// 活动用户信息
    /// </summary>
    /// <param name="callback"></param>
    void GetAllActivityUserInfoCloud(UpdateComplete callback = null)
    {
        BmobQuery query = new BmobQuery();
        string userName = LoginManager.Instance.userInfo.userName;
        // Only the logged-in user's rows are fetched, so LoginManager.Instance.userInfo must
        // already be set when Start runs.
        query.WhereEqualTo("userName", userName);

        LoginManager.Instance.Bmob.Find<ActivityUserModel>("ActivityUserInfo", query, (resp, exception) =>
          {
              if (exception != null)
              {
                  // Unlike GetAllActivityInfoCloud, this calls back on failure too, so
                  // OnGetAllActivityUserComplete runs whether or not the user records loaded.
                  if (callback != null) callback();
                  print("查询失败, 失败原因为： " + exception.Message);
                  return;
              }

              List<ActivityUserModel> results = resp.results;
              // Cleared only on success; when rows share an activityId, AddActivityUserInfo keeps
              // the first one read.
              activityUserInfoDict.Clear();
              foreach (var aim in results)
              {
                  print("FindAllActivityInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(aim));
                  var info = ActivityUserInfo.GetInfoByModel(aim);
                  AddActivityUserInfo(info);
              }
              if (callback != null) callback();
          });
    }

    /// <summary>
    /// 活动用户信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    void GetActivityUserInfoCloud(int id, QueryUpdateActivityUserComplete callback = null)
    {
        ActivityUserModel model = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("id", id);
        LoginManager.Instance.Bmob.Find<ActivityUserModel>("ActivityUserInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                // A failed query returns without calling the callback.
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<ActivityUserModel> results = resp.results;
            foreach (var info in results)
            {
                print("FindAllActivityInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(info));
                model = info;
            }
            if (model == null)
            {
                Debug.Log("没有找到这个活动信息！");
                if (callback != null) callback(null);
            }
            else
            {
                RemoveActiveUserInfo(id);
                var info = ActivityUserInfo.GetInfoByModel(model);
                AddActivityUserInfo(info);
                if (callback != null) callback(info);
            }
        });
    }

    //==============LOCAL===============//

    /// <summary>
    /// 活动Dir
    /// </summary>
    public Dictionary<int, ActivityInfo> activityInfoDict = new Dictionary<int, ActivityInfo>();
    /// <summary>
    /// 活动用户道具表
    /// </summary>
    public Dictionary<int, ActivityUserInfo> activityUserInfoDict = new Dictionary<int, ActivityUserInfo>();


    /// <summary>
    /// Set true once the activity list has loaded successfully; nothing in this class resets it.
    /// </summary>
    public bool isFirstInit;


    //本地存储已经获取的活动数据
    void AddActivityInfo(ActivityInfo info)
    {
        // Adds only when the id is absent; an existing entry is never replaced, which is why the
        // refresh paths call RemoveActivityInfo first.
        ActivityInfo exInfo = null;
        activityInfoDict.TryGetValue(info.id, out exInfo);
        //原来没有添加活动信息
        if (exInfo == null)
        {
            activityInfoDict.Add(info.id, info);
        }
    }

    void RemoveActivityInfo(int id)
    {
        ActivityInfo exInfo = null;
        activityInfoDict.TryGetValue(id, out exInfo);
        if (exInfo != null)
        {
            activityInfoDict.Remove(id);
        }
    }

    /// <summary>
    /// 获取一个活动信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ActivityInfo GetActivityInfo(int id)
    {
        // Returns null when the id is not cached, including before the cloud load finishes and in
        // admin mode.
        ActivityInfo info = null;
        activityInfoDict.TryGetValue(id, out info);
        return info;
    }

    //本地存储活动用户完成信息
    void AddActivityUserInfo(ActivityUserInfo info)
    {
        // Keyed by activityId; like AddActivityInfo it never replaces an existing entry.
        ActivityUserInfo exInfo = null;
        activityUserInfoDict.TryGetValue(info.activityId, out exInfo);
        //原来没有添加活动信息
        if (exInfo == null)
        {
            activityUserInfoDict.Add(info.activityId, info);
        }
    }

    void RemoveActiveUserInfo(int id)
    {
        // An absent id is a no-op.
        ActivityUserInfo exInfo = null;
        activityUserInfoDict.TryGetValue(id, out exInfo);
        if (exInfo != null)
        {
            activityUserInfoDict.Remove(id);
        }
    }

    /// <summary>
    /// 获取活动用户信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ActivityUserInfo GetActiveUserInfo(int id)
    {
        ActivityUserInfo info = null;
        activityUserInfoDict.TryGetValue(id, out info);
        return info;
    }

    //======功能函数============//
    /// <summary>
    /// 更新活动记录
    /// </summary>
    /// <param name="id">活动id</param>
    /// <param name="dt">活动发生时间</param>
    /// <param name="itemGot">活动获取的道具</param>
    public void UpdateActiveUser(int id, DateTime dt, string itemGot, QueryUpdateActivityUserComplete callback = null)
    {
        // The activity definition must already be cached; if it is missing, only a log line is
        // written and the callback is never invoked.
        ActivityInfo info = GetActivityInfo(id);
        if (info != null)
        {
            Debug.Log("开始更新...");
            ActivityUserInfo uInfo = new ActivityUserInfo();
            var exInfo = GetActiveUserInfo(id);
            //初始化基本信息
            uInfo.activityId = id;
            uInfo.name = info.name;
            if (exInfo != null)
            {
                // Items accumulate as a comma-separated string: with "1001" stored and itemGot
                // "1003", the new value is "1001,1003". The cache itself is untouched until the
                // cloud save succeeds.
                uInfo.itemsGot = exInfo.itemsGot + "," + itemGot;
            }
            else
            {
                uInfo.itemsGot = itemGot;
            }
            Debug.Log("UpdateActiveUser>>>id:" + id + ",itemGot:" + itemGot + ",uInfo.itemsGot:" + uInfo.itemsGot + ",dt:" + dt.ToShortDateString());
            uInfo.lastTime = dt;
            UpdateActivityUserInfoCloud(uInfo, callback);
        }
        else
        {
            Debug.Log("该活动不存在！");
        }
    }
    public void SetCoinGet(int addCount)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the first call stores addCount
        // itself; later calls add to it, e.g. 5 then 3 gives 8.
        int count = PlayerPrefs.GetInt("CoinGet");
        PlayerPrefs.SetInt("CoinGet", count + addCount);
    }
    public int GetCoinGet()
    {
        return PlayerPrefs.GetInt("CoinGet");
    }
    public void SetDiamondGet(int addCount)
    {
        int count = PlayerPrefs.GetInt("DiamondGet");
        PlayerPrefs.SetInt("DiamondGet", count + addCount);
    }
    public int GetDiamondGet()
    {
        return PlayerPrefs.GetInt("DiamondGet");
    }
    public void ClearLocalData()
    {
        // Resets both counters to zero rather than deleting the keys.
        PlayerPrefs.SetInt("CoinGet", 0);
        PlayerPrefs.SetInt("DiamondGet", 0);
    }

    /// <summary>
    /// Counters grow only while activity 1004 is active, meaning beginTime &lt;= now &lt; endTime;
    /// outside that window any stored counts are wiped and count is discarded. type 1 adds to
    /// coins, type 2 to diamonds, and any other value does nothing.
    /// </summary>
    public void SetRegalData(int type,int count)
    {
        ActivityInfo info = ActivityInfoManager.Instance.GetActivityInfo(1004);
        if (info == null) return;
        //当前时间大于结束时间/活动时间未到，删除本地的无限金钱信息
        if (info.beginTime > DateTime.Now || info.endTime <= DateTime.Now)
        {
            if(GetCoinGet()>0||GetDiamondGet()>0)
            {
                ClearLocalData();
            }
            return;
        }
        if (type == 1)
        {
            SetCoinGet(count);
        }
        if (type == 2)
        {
            SetDiamondGet(count);
        }
    }
}

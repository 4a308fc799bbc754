/*
 * Caches three sets of Bmob cloud data in a scene-wide singleton: commodities keyed by cargoId,
 * markets keyed by id, and the current user's purchase records keyed by id, plus a second purchase
 * cache keyed by buyTime. Start runs a fixed loading chain: wait 0.5 s and load commodities, then
 * wait 0.3 s and load markets, then wait 0.3 s and load the user's purchases. Each loader's
 * completion callback starts the next coroutine, and the last step raises isMarketInited here and
 * on LoginManager. The add, update and delete methods first Find the matching cloud row and then
 * Create, Update or Delete it. They change the local cache only after the server reports success
 * and report the result through an int status code. Every cloud call goes through
 * LoginManager.Instance.Bmob.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cn.bmob.io;
using cn.bmob.api;
using cn.bmob.http;
using cn.bmob.response;
using cn.bmob.exception;
using UnityEngine;
using AlvadexTool;

public class CommodityManager : MonoBehaviour {

    public delegate void QueryUpdateComplete();
    /// <summary>
    /// Used by UpdateMarketInfoCloud: 1 means an existing row was updated, 2 a new row was created,
    /// -1 the lookup failed, -2 the update failed and -3 the create failed.
    /// </summary>
    public delegate void QueryUpdateMarketComplete(int code, MarketInfo info = null);
    /// <summary>
    /// Used by both cloud delete methods: 1 deleted, -1 lookup failed, -2 delete failed, -3 no
    /// matching row; the int passed back is the cargoId or the market id that was asked for.
    /// </summary>
    public delegate void QueryDeleteComplete(int code, int id);
    /// <summary>
    /// Used by AddCommodityInfoCloud: 1 created, -1 lookup failed, -2 create failed, -3 a row with
    /// that cargoId already exists, so nothing was written.
    /// </summary>
    public delegate void QueryAddCommondityComplete(int code, CommodityInfo info = null);

    //是否完成市场数据初始化
    public bool isMarketInited = false;
    /// <summary>
    /// Assigned in Awake, so other components can use it from their own Start onward; only this
    /// class can set it.
    /// </summary>
    public static CommodityManager Instance
    {
        get;
        private set;
    }
    //缓存的商品数据[商品ID, 商品数据]
    private Dictionary<int, CommodityInfo> commodityDict = new Dictionary<int, CommodityInfo>();
    /// <summary>
    /// Hands out the live dictionary, not a copy, so holders see later reloads, including the Clear
    /// at the start of each successful GetAllCommodityByCloud.
    /// </summary>
    public Dictionary<int, CommodityInfo> CommodityDict
    {
        get { return commodityDict; }
    }
    //缓存的市场数据[市场ID, 市场数据]
    private Dictionary<int, MarketInfo> marketDict = new Dictionary<int, MarketInfo>();
    /// <summary>
    /// Live dictionary as well; GetMarketInfoByCloud clears and refills it, and the market update
    /// and delete methods edit it in place.
    /// </summary>
    public Dictionary<int, MarketInfo> MarketDict
    {
        get { return marketDict; }
    }
    //缓存市场用户购买的数据[购买时间，保存时间以确保唯一性]
    private Dictionary<DateTime, MarketUserBuyInfo> marketUserBuyDict = new Dictionary<DateTime, MarketUserBuyInfo>();
    //缓存市场用户购买的数据[id为key]
    public Dictionary<int, MarketUserBuyInfo> marketUserBuyDict_new = new Dictionary<int, MarketUserBuyInfo>();

    public Dictionary<DateTime, MarketUserBuyInfo> MarketUserBuyDict
    {
        get { return marketUserBuyDict; }
    }

    private void Awake()
    {
        // Awake runs before any Start, so Instance is already set when the loading chain begins.
        Instance = this;
    }

    // Use this for initialization
	void Start () {
        // Starts the loading chain; code that needs the caches should check isMarketInited rather
        // than assume the data is present after Start.
        InitMarketData();
	}

    private void InitMarketData()
    {
        StartCoroutine(OnGetAllCommidity());
    }

    IEnumerator OnGetAllCommidity()
    {
        // The delays only space out the requests; what actually moves the chain forward is each
        // loader calling its callback, which happens on success and on a reported query error.
        yield return new WaitForSeconds(0.5f);
        GetAllCommodityByCloud(OnCommodityComplete);
    }

    void OnCommodityComplete()
    {
        StartCoroutine(OnGetMarket());
    }

    IEnumerator OnGetMarket()
    {
        yield return new WaitForSeconds(0.3f);
        GetMarketInfoByCloud(OnMarketInfoComplete);
    }

    void OnMarketInfoComplete()
    {
        // Purchase records are loaded last, after commodities and markets have had their load
        // attempt.
        StartCoroutine(OnGetMarketUser());
    }

    IEnumerator OnGetMarketUser()
    {
        yield return new WaitForSeconds(0.3f);
        GetMarkeUserBuytInfoByCloud(OnMarketUserComlete);
    }

    void OnMarketUserComlete()
    {
        //通知外界，市场数据初始化完成
        isMarketInited = true;
        // Both flags are set only here, at the end of the chain, so a true value means all three
        // loaders have returned, whether or not each one succeeded.
        LoginManager.Instance.isMarketInited = true;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void AddCommodityInfo(CommodityInfo info)
    {
        CommodityInfo cInfo = null;
        // TryGetValue leaves cInfo null when the key is missing, and only then is the entry added.
        commodityDict.TryGetValue(info.cargoId, out cInfo);
        //不存在相同ID信息则添加
        if (cInfo == null)
        {
            // The first entry for a cargoId is kept and a later one with the same id is ignored,
            // so anyone who wants to replace an entry must remove it first.
            commodityDict.Add(info.cargoId, info);
        }
    }

    //获得信息
    public CommodityInfo GetCommodityInfo(int id)
    {
        CommodityInfo info = null;
        // Returns null when the id is not cached, including before the first load has finished.
        commodityDict.TryGetValue(id, out info);
        return info;
    }

    private void RemoveCommodityInfo(int id)
    {
        CommodityInfo info = null;
        // Removing an id that is not cached does nothing.
        commodityDict.TryGetValue(id, out info);
        //存在则移除
        if (info != null)
        {
            commodityDict.Remove(id);
        }
    }

    public void GetAllCommodityInfo(QueryUpdateComplete callback = null)
    {
    }

    /// <summary>
    /// 市场数据
    /// </summary>
    private void AddMarketInfo(MarketInfo info)
    {
        MarketInfo cInfo = null;
        // Same first-wins rule as AddCommodityInfo, keyed by the market id.
        marketDict.TryGetValue(info.id, out cInfo);
        //不存在相同ID信息则添加
        if (cInfo == null)
        {
            marketDict.Add(info.id, info);
        }
    }

    public MarketInfo GetMarketInfo(int id)
    {
        MarketInfo info = null;
        marketDict.TryGetValue(id, out info);
        return info;
    }

    private void RemoveMarketInfo(int id)
    {
        MarketInfo info = null;
        marketDict.TryGetValue(id, out info);
        //存在则移除
        if (info != null)
        {
            marketDict.Remove(id);
        }
    }

    private void AddMarketUserBuyInfo(MarketUserBuyInfo info)
    {
        MarketUserBuyInfo cInfo = null;
        // Keyed by buyTime, so two purchases with the same DateTime collapse into the first one
        // added.
        marketUserBuyDict.TryGetValue(info.buyTime, out cInfo);
        //不存在相同时间信息则添加
        if (cInfo == null)
        {
            marketUserBuyDict.Add(info.buyTime, info);
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>marketUserBuyDict:" + info.id + ", count:" + marketUserBuyDict.Count);
        }
    }

    public MarketUserBuyInfo GetMarketUserBuyInfo(DateTime t)
    {
        MarketUserBuyInfo info = null;
        // The lookup needs the exact DateTime the record was stored with; returns null otherwise.
        marketUserBuyDict.TryGetValue(t, out info);
        return info;
    }

    private void RemoveMarketUserBuyInfo(DateTime t)
    {
        MarketUserBuyInfo info = null;
        marketUserBuyDict.TryGetValue(t, out info);
        //存在则移除
        if (info != null)
        {
            // Called from DeleteMarketUserBuyInfoCloud together with the removal from the id-keyed
            // cache.
            marketUserBuyDict.Remove(t);
        }
    }


    
    private void AddMarketUserBuyInfo_new(MarketUserBuyInfo info)
    {
        MarketUserBuyInfo cInfo = null;
        // Keyed by purchase id, first-wins; later changes to a cached record have to edit the
        // stored object, which is what UpdateMarketUserBuyInfoCloud does.
        marketUserBuyDict_new.TryGetValue(info.id, out cInfo);
        //不存在相同ID信息则添加
        if (cInfo == null)
        {
            marketUserBuyDict_new.Add(info.id, info);
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>marketUserBuyDict:" + info.id + ", count:" + marketUserBuyDict.Count);
        }
    }

    public MarketUserBuyInfo GetMarketUserBuyInfo_new(int id)
    {
        MarketUserBuyInfo info = null;
        // Returns the cached object itself, so changing its fields changes the cache.
        marketUserBuyDict_new.TryGetValue(id, out info);
        return info;
    }
    //------------------------------------获得商品数据(全部)---------------------------------------------

    public void GetAllCommodityByCloud(QueryUpdateComplete callback = null)
    {
        Debug.Log("GetAllCommodityByCloud");
        BmobQuery query =new BmobQuery();
        // At most 1000 rows are returned; Count also asks the service for the total row count.
        query.Limit(1000);
        query.Count();
        LoginManager.Instance.Bmob.Find<CommodityModel>("CommodityInfo", query, (resp, exception) =>
        {
            // On a failed query the cache is left as it was and the callback still runs, so the
            // loading chain moves on.
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback();
                return;
            } else
            {
                List<CommodityModel> resList = resp.results;

                // The cache is cleared only after a successful response, so a failed reload never
                // leaves it empty.
                commodityDict.Clear();

                foreach (CommodityModel model in resList)
                {
                    // Rows are converted one by one; if two rows share a cargoId, the first one
                    // stays in the cache.
                    CommodityInfo info = CommodityInfo.GetInfoByModel(model);

                    AddCommodityInfo(info);
                }
                if (callback != null)
                    callback();
            }
        });
    }


    private void OnGetCommodityComplete()
    {
    }


    //==============================添加================================

    public void AddCommodityInfoCloud(CommodityInfo info, QueryAddCommondityComplete callback = null)
    {
        // Without a LoginManager the method returns at once and the callback is never called.
        if (!LoginManager.Instance)
            return;
        Debug.Log("AddCommodityInfoCloud>>添加商品:"+info.cargoId);
        CommodityModel model = null;
        CommodityModel updateMdel = CommodityInfo.TransformToModel(info);

        BmobQuery query = new BmobQuery();
        // The lookup matches on cargoId, which is treated as the unique key for CommodityInfo
        // rows.
        query.WhereEqualTo("cargoId", info.cargoId);

        LoginManager.Instance.Bmob.Find<CommodityModel>("CommodityInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback(-1, info);
                return;
            } else
            {
                List<CommodityModel> resList = resp.results;
                // When several rows match, model ends up as the last one; only whether any match
                // exists matters here.
                foreach (CommodityModel m in resList)
                {
                    model = m;
                }

                // A row is created only when no row has this cargoId; an existing row is left
                // untouched and reported as -3.
                if (model == null)
                {
                    LoginManager.Instance.Bmob.Create("CommodityInfo", updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            if (callback != null)
                                callback(-2, info);
                            return;

                        } else
                        {
                            // The cache is updated only after the server confirms the create, and
                            // before the callback, so a handler sees the new item in
                            // CommodityDict.
                            AddCommodityInfo(info);
                            print("AddCommodityInfoCloud>>保存成功2, @");
                            if (callback != null)
                                callback(1, info);
                        }
                    });
                } else
                {
                    if (callback != null)
                        callback(-3, info);
                    Debug.Log("AddCommodityInfoCloud>>已存在" + info.cargoId);
                }
            }
        });
    }

    //================================删除==============================

    public void DeleteCommodityInfoCloud(CommodityInfo info, QueryDeleteComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;
        Debug.Log("DeleteCommodityInfoCloud>>删除邮件:" + info.cargoId);
        CommodityModel model = null;
        CommodityModel updateMdel = CommodityInfo.TransformToModel(info);

        BmobQuery query = new BmobQuery();
        // Rows are matched by cargoId, the same key the add method checks.
        query.WhereEqualTo("cargoId", info.cargoId);

        LoginManager.Instance.Bmob.Find<CommodityModel>("CommodityInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback(-1, info.cargoId);
                return;
            } else
            {
                List<CommodityModel> resList = resp.results;
                Debug.Log("DeleteCommodityInfoCloud>>返回个数" + resList.Count);
                foreach (CommodityModel m in resList)
                {
                    print("DeleteCommodityInfoCloud>>返回对象： " + Util.JsonToString(m));
                    model = m;
                }

                // Only the last matching row is deleted, by its objectId.
                if (model != null)
                {
                    print("DeleteCommodityInfoCloud>>" + model.cargoId);
                    LoginManager.Instance.Bmob.Delete("CommodityInfo", model.objectId, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("删除失败, 失败原因为： " + exception2.Message);
                            if (callback != null)
                                callback(-2, info.cargoId);
                            return;
                        }

                        // The cache entry is removed before the callback runs, so a handler
                        // reading CommodityDict no longer sees the deleted item.
                        RemoveCommodityInfo(info.cargoId);
                        if (callback != null)
                            callback(1, info.cargoId);

                        print("DeleteMailInfoCloud>>删除成功, @");
                    });
                } else
                {
                    Debug.Log("DeleteMailInfoCloud>>不存在" + info.cargoId);
                    // No matching row means nothing is deleted, the cache is not touched, and the
                    // callback gets -3.
                    if (callback != null)
                        callback(-3, info.cargoId);
                }
            }
        });
    }


    //=========================市场数据================================
    //获得市场数据(全部)
    public void GetMarketInfoByCloud(QueryUpdateComplete callback = null)
    {
        // Unlike the commodity loader, a missing LoginManager is logged and the callback is
        // skipped, so the loading chain stops at this step.
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        Debug.Log("GetMarketInfoByCloud>>>");
        string userName = string.Empty;
        if (LoginManager.Instance.userInfo != null)
            userName = LoginManager.Instance.userInfo.userName;

        BmobQuery query = new BmobQuery();
        // Same 1000-row cap as the commodity load.
        query.Limit(1000);
        query.Count();
        LoginManager.Instance.Bmob.Find<MarketModel>("MarketInfo", query, (resp, exception) =>
         {
             if (exception != null)
             {
                 print("查询失败, 失败原因为： " + exception.Message);
                 if (callback != null)
                     callback();
                return;
             }
             List<MarketModel> resList = resp.results;
             BmobInt count = resp.count;
             // Cleared only on success, then refilled; models that MarketInfo.GetInfoByModel turns
             // into null are skipped.
             marketDict.Clear();
             foreach (MarketModel model in resList)
             {
                 MarketInfo info = MarketInfo.GetInfoByModel(model);
                 if (info != null)
                 {
                     AddMarketInfo(info);
                 }
             }

             if (callback != null)
                 callback();
         });
    }

    private void OnGetMarketComplete()
    {
        Debug.Log("OnGetMarketComplete>>");
    }

    //==============================添加(更新)================================

    public void UpdateMarketInfoCloud(MarketInfo info, QueryUpdateMarketComplete callback = null)
    {
        BmobQuery query = new BmobQuery();
        BmobInt marketId = info.id;
        // The id is wrapped in BmobInt to build the equality filter on the market id column.
        query.WhereEqualTo("id", marketId);
        MarketModel model = null;
        MarketModel updateMdel = MarketInfo.TransformToModel(info);

        LoginManager.Instance.Bmob.Find<MarketModel>("MarketInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback(-1, info);
                return;
            } else
            {
                List<MarketModel> resList = resp.results;
                Debug.Log("UpdateMarketInfoCloud count>>" + resList.Count);
                foreach (MarketModel m in resList)
                {
                    print("UpdateMarketInfoCloud>>返回对象： " + Util.JsonToString(m));
                    model = m;
                }

                // A matching row is updated in place; with no match a new row is created, so the
                // method acts as an upsert and reports which path ran through the code.
                if (model != null)
                {
                    LoginManager.Instance.Bmob.Update("MarketInfo", model.objectId, updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            if (callback != null)
                                callback(-2, info);
                            print("保存失败1, 失败原因为： " + exception2.Message);
                            return;
                        } else
                        {
                            // The callback runs after the cache swap, so a handler reading
                            // MarketDict sees the new entry.
                            // A copy is cached so later edits to the caller's object do not change
                            // the cached listing.
                            MarketInfo copyInfo = MarketInfo.Copy(info);
                            // The old entry has to be removed first because AddMarketInfo ignores
                            // an id that is already cached; without this the old data would stay.
                            RemoveMarketInfo(info.id);
                            AddMarketInfo(copyInfo);
                            if (callback != null)
                                callback(1, info);
                            print("保存成功1, @");
                        }
                    });
                } else
                {
                    Debug.Log("the MarketModel no find!");
                    LoginManager.Instance.Bmob.Create("MarketInfo", updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            if (callback != null)
                                callback(-3, info);
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;

                        } else
                        {
                            // On create the caller's own object is cached, not a copy, and
                            // AddMarketInfo skips it if the id is already cached.
                            AddMarketInfo(info);
                            if (callback != null)
                                callback(2, info);
                            print("保存成功2, @" + resp2.createdAt);
                        }
                    });
                }
            }
        });
    }

    //================================删除==============================

    public void DeleteMarketInfoCloud(MarketInfo info, QueryDeleteComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;
        Debug.Log("DeleteCommodityInfoCloud>>删除邮件:" + info.cargoId);
        MarketModel model = null;

        BmobQuery query = new BmobQuery();
        // Market rows are matched by id.
        query.WhereEqualTo("id", info.id);

        LoginManager.Instance.Bmob.Find<MarketModel>("MarketInfo", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback(-1, info.id);
                return;
            } else
            {
                List<MarketModel> resList = resp.results;
                Debug.Log("DeleteMarketInfoCloud>>返回个数" + resList.Count);
                foreach (MarketModel m in resList)
                {
                    print("DeleteMarketInfoCloud>>返回对象： " + Util.JsonToString(m));
                    model = m;
                }

                if (model != null)
                {
                    print("DeleteMarketInfoCloud>>" + model.id);
                    LoginManager.Instance.Bmob.Delete("MarketInfo", model.objectId, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("删除失败, 失败原因为： " + exception2.Message);
                            if (callback != null)
                                callback(-2, info.id);
                            return;
                        }
                        // Same order as the commodity delete: the cache entry goes first, then the
                        // callback gets 1.
                        RemoveMarketInfo(info.id);
                        if (callback != null)
                            callback(1, info.id);

                        print("DeleteMarketInfoCloud>>删除成功, @");
                    });
                } else
                {
                    // No matching row: the cache is not touched and the callback gets -3.
                    if (callback != null)
                        callback(-3, info.id);
                    Debug.Log("DeleteMarketInfoCloud>>不存在" + info.cargoId);
                }
            }
        });
    }
    //=========================市场数据--玩家购买次数================================
    //获得玩家购买数据(全部)
    public void GetMarkeUserBuytInfoByCloud(QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string userName = string.Empty;
        if (LoginManager.Instance.userInfo != null)
            userName = LoginManager.Instance.userInfo.userName;

        BmobQuery query = new BmobQuery();
        // Only rows for the current user's name are fetched, capped at 1000.
        query.WhereEqualTo("userName", userName);
        query.Limit(1000);
        query.Count();
        LoginManager.Instance.Bmob.Find<MarketUserBuyModel>("MarketUserBuy", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback();
                return;
            }

            if (resp.results == null)
            {
                return;
            }
            List<MarketUserBuyModel> resList = resp.results;
            // Recreates the dictionary if the public field was set to null; otherwise it is
            // emptied before the refill, which happens only on success.
            if (marketUserBuyDict_new == null)
            {
                marketUserBuyDict_new = new Dictionary<int, MarketUserBuyInfo>();
            } else
            {
                marketUserBuyDict_new.Clear();
            }
            foreach (MarketUserBuyModel model in resList)
            {
                MarketUserBuyInfo info = MarketUserBuyInfo.GetInfoByModel(model);
                // Models that convert to null are skipped; a duplicate id keeps the first record.
                if (info != null)
                {
                    AddMarketUserBuyInfo_new(info);
                }
            }

            if (callback != null)
                callback();
        });
    }

    private void OnGetMarketUserBuyComplete()
    {
        Debug.Log("OnGetMarketComplete>>");
    }

    //==============================添加(更新)================================

    private void UpdateMarketUserBuyInfoCloud(MarketUserBuyInfo info, QueryUpdateComplete callback = null)
    {
        BmobQuery query = new BmobQuery();

        string userName = LoginManager.Instance.userInfo.userName;
        // Rows are matched on both userName and id (combined with And below), so records of other
        // users with the same id are not touched.
        query.WhereEqualTo("userName", userName);

        List<BmobQuery> andQuerys = new List<BmobQuery>();
        BmobQuery eq1 = new BmobQuery();
        eq1.WhereEqualTo("id", info.id);
        andQuerys.Add(eq1);
        query.And(andQuerys.ToArray());
        MarketUserBuyModel model = null;
        // The written record holds userName, buyTime, id and buyCount taken from info; the same
        // object is used for the update and for the create.
        MarketUserBuyModel updateMdel = new MarketUserBuyModel();
        updateMdel.userName = userName;
        updateMdel.buyTime = (BmobDate)info.buyTime;
        updateMdel.id = (BmobInt)info.id;
        updateMdel.buyCount = (BmobInt)info.buyCount;

        LoginManager.Instance.Bmob.Find<MarketUserBuyModel>("MarketUserBuy", query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback();
                return;
            } else
            {
                List<MarketUserBuyModel> resList = resp.results;
                foreach (MarketUserBuyModel m in resList)
                {
                    model = m;
                }

                if (model != null)
                {
                    LoginManager.Instance.Bmob.Update("MarketUserBuy", model.objectId, updateMdel, (resp2, exception2) =>
                    {
                        // The callback runs before the error check, so it fires on both outcomes
                        // and before the cached entry is updated.
                        if (callback != null)
                            callback();
                        if (exception2 != null)
                        {
                            print("保存失败1, 失败原因为： " + exception2.Message);
                            return;
                        } else
                        {
                            MarketUserBuyInfo copyInfo = GetMarketUserBuyInfo_new(info.id);
                            if (copyInfo != null)
                            {
                                // Copies the new values into the cached object found by id, so
                                // existing references to it see them; if the id is not cached,
                                // nothing changes locally.
                                copyInfo.buyTime = info.buyTime;
                                copyInfo.id = info.id;
                                copyInfo.buyCount = info.buyCount;
                            }
                        }
                    });
                } else
                {
                    LoginManager.Instance.Bmob.Create("MarketUserBuy", updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            if (callback != null)
                                callback();
                            return;

                        } else
                        {
                            // 新增数据
                            AddMarketUserBuyInfo_new(info);
                            if (callback != null)
                                callback();
                        }
                    });
                }
            }
        });
    }

    public void AddMarketUserBuyInfoCloud(MarketUserBuyInfo info, QueryUpdateComplete callback = null)
    {
        // Goes through the update-or-create path, so adding a record whose id already exists for
        // this user overwrites that row instead of adding a second one.
        UpdateMarketUserBuyInfoCloud(info, callback);
    }
    ////================================删除==============================
    
    public void DeleteMarketUserBuyInfoCloud(MarketUserBuyInfo info, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;
        Debug.Log("DeleteMarketUserBuyInfoCloud>>删除:" + info.id);
        string userName = LoginManager.Instance.userInfo.userName;
        // An empty userName only logs and returns, and the callback is not called.
        if (!string.IsNullOrEmpty(userName))
        {
            MarketUserBuyModel model = null;
            MarketUserBuyModel updateMdel = new MarketUserBuyModel();
            updateMdel.userName = userName;
            updateMdel.buyTime = (BmobDate)info.buyTime;
            updateMdel.id = (BmobInt)info.id;

            BmobQuery query = new BmobQuery();
            query.WhereEqualTo("userName", userName);

            List<BmobQuery> andQuerys = new List<BmobQuery>();
            BmobQuery eq2 = new BmobQuery();

            BmobDate buyTime = (BmobDate)info.buyTime;
            // Deletion matches on userName and buyTime, not on id; the id goes only into the log
            // below.
            eq2.WhereEqualTo("buyTime", buyTime);
            andQuerys.Add(eq2);
            query.And(andQuerys.ToArray());

            LoginManager.Instance.Bmob.Find<MarketUserBuyModel>("MarketUserBuy", query, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    // When the lookup fails, or no record matches, the callback is still invoked.
                    if (callback != null)
                        callback();
                    return;
                } else
                {
                    List<MarketUserBuyModel> resList = resp.results;
                    Debug.Log("DeleteMarketUserBuyInfoCloud>>返回个数" + resList.Count);
                    foreach (MarketUserBuyModel m in resList)
                    {
                        print("DeleteMarketUserBuyInfoCloud>>返回对象： " + Util.JsonToString(m));
                        model = m;
                    }

                    if (model != null)
                    {
                        print("DeleteMarketUserBuyInfoCloud>>" + updateMdel.id);
                        LoginManager.Instance.Bmob.Delete("MarketUserBuy", model.objectId, (resp2, exception2) =>
                        {
                            // The callback runs first, on both outcomes, before the caches are
                            // changed.
                            if (callback != null)
                                callback();
                            if (exception2 != null)
                            {
                                print("删除失败, 失败原因为： " + exception2.Message);
                                return;
                            }

                            // On success the record leaves both caches: the buyTime-keyed one and
                            // the id-keyed one.
                            RemoveMarketUserBuyInfo(info.buyTime);
                            marketUserBuyDict_new.Remove(info.id);

                            print("DeleteMarketUserBuyInfoCloud>>删除成功, @");
                        });
                    } else
                    {
                        Debug.Log("DeleteMarketUserBuyInfoCloud>>不存在" + info.id);
                        if (callback != null)
                            callback();
                    }
                }
            });
        } else
        {
            Debug.Log("username is null or empty!");
        }
    }
}

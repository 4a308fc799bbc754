/*
 * Keeps three id-keyed caches for a song-battle feature: song rows from the Bmob "FightSong"
 * table, the logged-in user's rows from "FightSongUser", and per-song settings built from the
 * "FightSong_Base" config table. Awake starts a chain that loads the song table and then the
 * user's rows. Start fills the config cache and, on a first login, unlocks the default song. Cloud
 * writes follow one pattern: query for a matching row, update it by objectId or create it, then
 * replace the cached entry. Taking a position calls a server endpoint, reloads both cloud caches
 * and saves the new current position, and that save's completion collects the reward banked at the
 * previous position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using cn.bmob.io;
using cn.bmob.http;
using cn.bmob.json;
using cn.bmob.response;
using cn.bmob.api;
using cn.bmob.exception;
using AlvadexTool;

/// <summary>
/// Unity component reached through the static Instance. The properties return the same dictionary
/// objects as the public fields, so callers read and change the live caches. Replies arrive through
/// callbacks held in fields, so a second request of the same kind made before the first answers
/// replaces the stored callback.
/// </summary>
public class FightSongManager : MonoBehaviour
{
    //更新完成回调
    public delegate void UpdateComplete();
    //占领完成回调
    public delegate void OccupyComplete(bool isSuccess);
    //获取我的战斗歌回调
    public delegate void GetMyFightSongComplete(FightSongUserInfo info);

    /// <summary>
    /// Set in Awake with no check for an existing value, so the instance awakened last is the one
    /// returned.
    /// </summary>
    public static FightSongManager Instance { get; private set; }

    /// <summary>
    /// These statics belong to the type rather than to any instance, and no method of this class
    /// reads or writes them.
    /// </summary>
    public static int nowRegion = 3; //进入到当前 region
    public static int nowFSItemID = -1;  //进入到当前 region 的 item ID(这个保持的是ID_Zone)

    //标记是否是从战斗里的我的战斗歌里进入关卡
    public static bool isFSGoto = false;

    public static bool isFsPass = false;

    //已经参加过的战斗歌（关卡） Key:id  value:FightSongInfo
    public Dictionary<int, FightSongInfo> fightSongDict = new Dictionary<int, FightSongInfo>();
    //战斗歌本地数据 Key:id  value:FightSongInfoLocal
    public Dictionary<int, FightSongInfoLocal> fightSongLocalDict = new Dictionary<int, FightSongInfoLocal>();
    //单个战斗歌歌曲与玩家的状态（关卡） Key:id  value:FightSongUserInfo
    public Dictionary<int, FightSongUserInfo> fightSongUserDict = new Dictionary<int, FightSongUserInfo>();

    //初始完成默认解锁
    public int defualtSongId = 57;

    /// <summary>
    /// Set by PassFightSong and read by OnPassFightSongComplete.
    /// </summary>
    private FightSongManager.UpdateComplete passFighSongCallback;
    /// <summary>
    /// -1 means no unlock is pending; OnPassFightSongComplete resets it to -1 once the unlock has
    /// started.
    /// </summary>
    private int nextUnlockSongId = -1;

    private FightSongManager.UpdateComplete occupyGetFightSongComplete;
    /// <summary>
    /// Holds the caller's callback across the reload chain that follows a successful occupation;
    /// GetAllFightSongUserByOccupyComplete invokes it with true.
    /// </summary>
    private FightSongManager.OccupyComplete occupyCompleteCallback;
    /// <summary>
    /// Id of the position being taken. OccupyFightSong sets it before calling the endpoint, and a
    /// success sets it again and passes it to SetCurrentFightSongId.
    /// </summary>
    private int challengeId = -1;

    /// <summary>
    /// Cleared after it is invoked, so each GetCurrentFightSongUser call is answered at most once.
    /// </summary>
    private FightSongManager.GetMyFightSongComplete getCurrentFightSongCallback; //获取当前战斗位置
    private FightSongManager.GetMyFightSongComplete awardFightComplete;

    private int awardFightId = -1;
    /// <summary>
    /// Entry whose banked award is being cleared in the cloud; OnGetFightAwardComplete credits its
    /// awardCount once the clear returns.
    /// </summary>
    private FightSongUserInfo curFightSongUserInfo;

    /// <summary>
    /// Invoked in OnGetFightSongUserComplete as soon as the cloud row has been read, before the
    /// award clear and the crediting finish.
    /// </summary>
    private FightSongManager.UpdateComplete getAwardCallback;

    /// <summary>
    /// Position held before the latest SetCurrentFightSongId call. The award collected after an
    /// occupation is taken from this id, not from the position just taken.
    /// </summary>
    private int lastFightId = -1; //上次斗歌的位置

    public Dictionary<int, FightSongInfo> FightSongDict
    {
        get { return fightSongDict; }
    }

    public Dictionary<int, FightSongInfoLocal> FightSongLocalDict
    {
        get { return fightSongLocalDict; }
    }

    public Dictionary<int, FightSongUserInfo> FightSongUserDict
    {
        get { return fightSongUserDict; }
    }

    /// <summary>
    /// Awake runs before Start, so the cloud load begins before the config cache is filled. In
    /// admin mode nothing is fetched, and both cloud-backed caches stay empty until a refresh
    /// method is called.
    /// </summary>
    void Awake()
    {
        Instance = this;

        // 网络连接模式
        if (!LoginManager.Instance.isAdminMode)
        {
            GetAllFightSongInfoByCloud(OnGetAllSongCallback);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The config cache must exist before UnlockFightSong, which copies reward figures from it
        // and falls back to zeros when an id has no config entry.
        FightSongInfoLocalInit();

        // UnlockFightSong skips the cloud write only when the user cache already holds the id, and
        // at this point that depends on whether the Awake load has already returned.
        if (LoginManager.Instance.isFirstLogin)
        {
            UnlockFightSong(defualtSongId);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Second step of the Awake chain: once the song rows are in, the current user's rows are
    /// loaded.
    /// </summary>
    private void OnGetAllSongCallback()
    {
        GetAllFightSongUserInfoByCloud();
    }

    //---------------------------------------FightSongInfo------------------------------

    public void AddFightSong(FightSongInfo info)
    {
        // Adds only when the id is not cached yet and keeps any existing entry. Replacing an entry
        // therefore needs RemoveFightSong first, which is what the cloud refresh methods do.
        FightSongInfo fi = null;
        fightSongDict.TryGetValue(info.id, out fi);
        if(fi == null)
        {
            fightSongDict.Add(info.id, info);
        }
    }

    /// <summary>
    /// Returns null when the id is not cached.
    /// </summary>
    public FightSongInfo GetFightSong(int id)
    {
        FightSongInfo fi = null;
        fightSongDict.TryGetValue(id, out fi);
        return fi;
    }

    /// <summary>
    /// Removing an id that is not cached changes nothing.
    /// </summary>
    public void RemoveFightSong(int id)
    {
        FightSongInfo fi = null;
        fightSongDict.TryGetValue(id, out fi);
        if (fi != null)
        {
            fightSongDict.Remove(id);
        }
    }

    //---------------------------------------FightSongInfoLocal------------------------------
    public void AddFightSongLocal(FightSongInfoLocal infoLocal)
    {
        // Same add-if-absent rule as AddFightSong. If two config rows share an ID_Zone value, the
        // first row read stays in the cache.
        FightSongInfoLocal fi = null;
        fightSongLocalDict.TryGetValue(infoLocal.id, out fi);
        if (fi == null)
        {
            fightSongLocalDict.Add(infoLocal.id, infoLocal);
        }
    }

    public FightSongInfoLocal GetFightSongLocal(int id)
    {
        FightSongInfoLocal fi = null;
        fightSongLocalDict.TryGetValue(id, out fi);
        return fi;
    }

    public void RemoveFightSongLocal(int id)
    {
        FightSongInfoLocal fi = null;
        fightSongLocalDict.TryGetValue(id, out fi);
        if (fi != null)
        {
            fightSongLocalDict.Remove(id);
        }
    }

    //---------------------------------------FightSongUser------------------------------

    public void AddFightSongUser(FightSongUserInfo info)
    {
        // Add-if-absent like the other caches; the cloud methods call RemoveFightSongUser first
        // whenever a fresh row must replace a cached one.
        FightSongUserInfo fi = null;
        fightSongUserDict.TryGetValue(info.id, out fi);
        if (fi == null)
        {
            fightSongUserDict.Add(info.id, info);
        }
    }

    public FightSongUserInfo GetFightSongUser(int id)
    {
        FightSongUserInfo fi = null;
        fightSongUserDict.TryGetValue(id, out fi);
        return fi;
    }

    public void RemoveFightSongUser(int id)
    {
        FightSongUserInfo fi = null;
        fightSongUserDict.TryGetValue(id, out fi);
        if (fi != null)
        {
            fightSongUserDict.Remove(id);
        }
    }

    public FightSongUserInfo GetMyCurrentFightSong()
    {
        FightSongUserInfo fightSongUserInfo = null;

        int id = -1;

        string uid = LoginManager.Instance.userInfo.userName;
        foreach (KeyValuePair<int, FightSongUserInfo> pair in fightSongUserDict)
        {
            id = pair.Value.id;
        }

        return fightSongUserInfo;
    }

    /// <summary>
    /// Downloads the FightSong table and rebuilds fightSongDict from it. The cache is cleared only
    /// inside a successful response, so a query error keeps the old entries and still calls back.
    /// Models that GetInfoByModel turns into null are skipped. When LoginManager is missing the
    /// method returns without calling back.
    /// </summary>
    public void GetAllFightSongInfoByCloud(UpdateComplete callback = null)
    {
        if(!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }

        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.Count();
        LoginManager.Instance.Bmob.Find<FightSongModel>("FightSong", bmobQuery, (resp2, exception2) =>
        {
            if (exception2 != null)
            {
                print("查询失败, 失败原因为： " + exception2.Message);
                if(callback != null)
                {
                    callback();
                }
                return;
            }
            List<FightSongModel> backDatas = resp2.results;
            fightSongDict.Clear();
            foreach (FightSongModel model in backDatas)
            {
                print("GetFightSongInfoByCloud>>>获取的对象为： " + Util.JsonToString(model));
                FightSongInfo tg = FightSongInfo.GetInfoByModel(model);
                if (tg != null)
                {
                    AddFightSong(tg);
                }
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Upserts one song row. It queries by id, updates the matching row by its objectId or creates
    /// a new row, and then mirrors the result into fightSongDict. A null info just calls back, and
    /// a query error returns without calling back.
    /// </summary>
    private void UpdateFightSongInfoCloud(FightSongInfo info, UpdateComplete callback = null)
    {
        if (info == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        FightSongModel updateModel = FightSongInfo.TranToModel(info);

        BmobQuery bq = new BmobQuery();
        bq.WhereEqualTo("id", updateModel.id);
        LoginManager.Instance.Bmob.Find<FightSongModel>("FightSong", bq, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            FightSongModel updatedit = null;
            List<FightSongModel> backDatas = resp.results;
            // Each result overwrites updatedit, so when several rows share the id, the last one in
            // the response is the one updated.
            foreach (FightSongModel data in backDatas)
            {
                print("UpdateFightSongInfoCloud>> " + Util.JsonToString(data));
                updatedit = data;
            }

            if (updatedit != null)
            {
                LoginManager.Instance.Bmob.Update("FightSong", updatedit.objectId, updateModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // The old entry is removed first because AddFightSong keeps an existing key.
                    // The object cached is the one returned by FightSongInfo.Copy, not info
                    // itself.
                    FightSongInfo tg = FightSongInfo.Copy(info);
                    //local update 
                    RemoveFightSong(info.id);
                    AddFightSong(tg);

                    if (callback != null)
                    {
                        callback();
                    }
                    print("保存成功1, @");
                });
            }
            else
            {
                LoginManager.Instance.Bmob.Create("FightSong", updateModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                    
                    // After a create, the caller's own info object is cached, and only when its id
                    // is not cached already.
                    AddFightSong(info);

                    if (callback != null)
                    {
                        callback();
                    }
                    print("保存成功2, @" + resp2.createdAt);

                });

            }
        });
    }

    /// <summary>
    /// Refreshes one song. It queries by id, replaces the cached entry with the last matching row,
    /// and calls back whether or not a row was found. When no row matches, the cached entry is left
    /// as it was.
    /// </summary>
    private void GetFightSongInfoByCloud(int id, UpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        Debug.Log("-------------------------------------GetFightSongInfoByCloud>>>");

        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.WhereEqualTo("id", id);
        bmobQuery.Count();
        LoginManager.Instance.Bmob.Find<FightSongModel>("FightSong", bmobQuery, (resp2, exception2) =>
        {
            if (exception2 != null)
            {
                print("查询失败, 失败原因为： " + exception2.Message);
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<FightSongModel> backDatas = resp2.results;
            FightSongModel model = null;
            foreach (FightSongModel data in backDatas)
            {
                print("GetFightSongInfoByCloud>>>获取的对象为： " + Util.JsonToString(data));
                model = data;
            }

            if (model != null)
            {
                FightSongInfo info = FightSongInfo.GetInfoByModel(model);
                if (info != null)
                {
                    RemoveFightSong(id);
                    AddFightSong(info);
                }
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    //---------------------------------------FightSongUser------------------------------

    public void GetAllFightSongUserInfoByCloud(UpdateComplete callback = null)
    {
        // Loads every FightSongUser row whose userName is the logged-in user and rebuilds
        // fightSongUserDict from them. As with the song table, the cache is cleared only after a
        // successful query, so an error keeps the previous entries and still calls back.
        if (!LoginManager.Instance)
        {
            Debug.LogError("LoginManager is null");
            return;
        }
        string curName = LoginManager.Instance.userInfo.userName;
        BmobQuery bq = new BmobQuery();
        bq.WhereEqualTo("userName", curName);
        bq.Count();

        LoginManager.Instance.Bmob.Find<FightSongUserModel>("FightSongUser", bq, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            List<FightSongUserModel> backDatas = resp.results;
            fightSongUserDict.Clear();
            foreach (FightSongUserModel data in backDatas)
            {
                print("GetAllFightSongUserInfoByCloud>>>对象为： " + Util.JsonToString(data));
                FightSongUserInfo userInfo = FightSongUserInfo.GetInfoByModel(data);
                if (userInfo != null)
                {
                    AddFightSongUser(userInfo);
                }
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Fetches the current user's row for one id, using a userName condition ANDed with an id
    /// condition, and replaces the cached entry with it. The callback receives the converted info,
    /// or null on a query error, when no row matches, or when conversion gives null. When no row
    /// matches, the cached entry is not removed.
    /// </summary>
    private void GetFightSongUserInfoByCloud(int id, GetMyFightSongComplete callback = null)
    {
        if (LoginManager.Instance == null)
        {
            Debug.LogError("LoginManager is null");
            return;
        }

        List<BmobQuery> list = new List<BmobQuery>();
        BmobQuery bq = new BmobQuery();
        bq.WhereEqualTo("id", id);
        list.Add(bq);

        string curName = LoginManager.Instance.userInfo.userName;
        BmobQuery bq2 = new BmobQuery();
        bq2.WhereEqualTo("userName", curName);
        bq2.And(list.ToArray());

        bq2.Count();
        LoginManager.Instance.Bmob.Find<FightSongUserModel>("FightSongUser", bq2, (resp, exception) =>
        {
            if (exception != null)
            {
                print("GetFightSongUserInfoByCloud>> 查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }
            List<FightSongUserModel> backDatas = resp.results;
            FightSongUserModel model = null;
            // If the same user and id have several rows, the last one returned is used.
            foreach (FightSongUserModel data in backDatas)
            {
                print("GetFightSongUserInfoByCloud>>>对象为： " + Util.JsonToString(data));
                model = data;
            }

            if (model != null)
            {
                FightSongUserInfo info = FightSongUserInfo.GetInfoByModel(model);
                if(info != null)
                {
                    RemoveFightSongUser(id);
                    AddFightSongUser(info);

                    if(callback != null)
                    {
                        callback(info);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        });
    }

    private void UpdateFightSongUserInfoCloud(FightSongUserInfo info, UpdateComplete callback = null)
    {
        // Upserts the current user's row for info.id, and a null info just calls back. The model
        // is built only after the query succeeds. userName and userNick are filled from the
        // logged-in user, which keeps the row visible to the userName queries used elsewhere.
        if (info == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        string curName = LoginManager.Instance.userInfo.userName;
        List<BmobQuery> list = new List<BmobQuery>();
        BmobQuery bq1 = new BmobQuery();
        bq1.WhereEqualTo("userName", curName);

        BmobQuery bq2 = new BmobQuery();
        bq2.WhereEqualTo("id", info.id);
        list.Add(bq2);

        bq1.And(list.ToArray());

        LoginManager.Instance.Bmob.Find<FightSongUserModel>("FightSongUser", bq1, (resp, exception) =>
        {
            if (exception != null)
            {
                if (callback != null)
                {
                    callback();
                }
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            // TranToModel supplies the song fields; the two lines after it add the owner fields,
            // which info does not supply here.
            FightSongUserModel updateModel = FightSongUserInfo.TranToModel(info);
            updateModel.userName = curName;
            updateModel.userNick = LoginManager.Instance.userInfo.nickName;
            FightSongUserModel updatedit = null;
            List<FightSongUserModel> backDatas = resp.results;
            foreach (FightSongUserModel data in backDatas)
            {
                print("UpdateFightSongUserInfoCloud>> " + Util.JsonToString(data));
                updatedit = data;
            }

            if (updatedit != null)
            {
                LoginManager.Instance.Bmob.Update("FightSongUser", updatedit.objectId, updateModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // The cached entry is swapped for the object returned by Copy; the remove is
                    // needed because AddFightSongUser keeps an existing key.
                    FightSongUserInfo tg = FightSongUserInfo.Copy(info);
                    //local update 
                    RemoveFightSongUser(info.id);
                    AddFightSongUser(tg);

                    if (callback != null)
                    {
                        callback();
                    }
                    print("保存成功1, @");
                });
            }
            else
            {
                Debug.Log("添加一行数据!");
                // After a successful create, info is cached if its id is absent. On a create error
                // only the message is printed, and the callback does not run.
                LoginManager.Instance.Bmob.Create("FightSongUser", updateModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                    
                    AddFightSongUser(info);

                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        });
    }

    /// <summary>
    /// Marks a song passed in the cloud for the current user and then sets isPass on the cached
    /// entry. A null model calls back at once. A model whose isPass is false returns with no
    /// callback, and so do a query error and a query that matches no row. PassFightSong's follow-up
    /// unlock starts only when this calls back.
    /// </summary>
    private void UpdateFightSongPassStateCloud(FightSongUserModel model, UpdateComplete callback = null)
    {
        if(model == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        if(!model.isPass.Get())
        {
            return;
        }
        string curName = LoginManager.Instance.userInfo.userName;
        BmobQuery bq1 = new BmobQuery();
        bq1.WhereEqualTo("id", model.id);
        bq1.WhereEqualTo("userName", curName);
        Debug.Log("UpdateFightSongPassStateCloud>>id:" + model.id);

        LoginManager.Instance.Bmob.Find<FightSongUserModel>("FightSongUser", bq1, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            FightSongUserModel updatedit = null;
            List<FightSongUserModel> backDatas = resp.results;
            foreach (FightSongUserModel data in backDatas)
            {
                print("UpdateFightSongUserInfoCloud>> " + Util.JsonToString(data));
                updatedit = data;
            }

            if (updatedit != null)
            {
                // The model sent has only the fields that PassFightSong assigned, which are id and
                // isPass.
                LoginManager.Instance.Bmob.Update("FightSongUser", updatedit.objectId, model, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // The id field is turned back into an int through its string form so the cache
                    // can be searched. The cached entry is changed in place rather than replaced.
                    int _id = int.Parse(model.id.ToString());
                    FightSongUserInfo info = GetFightSongUser(_id);

                    if(info != null)
                    {
                        info.isPass = model.isPass.Get();
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        });
    }

    /// <summary>
    /// Asks the OccupyFightSong endpoint to give this position to the current user, sending score,
    /// role, instrument and the position's reward settings as strings. Without a config entry it
    /// sends an award of 1, a limit of 10000 and goods id 0. On success it parks the callback in
    /// occupyCompleteCallback and starts two chains. One reloads songs and user rows and ends by
    /// calling back true. The other saves the new position and then collects the previous
    /// position's award. A refusal or a request error calls back false.
    /// </summary>
    private void OccupyFightSongByEndpoit(int id, int score, OccupyComplete callback = null)
    {
        Debug.LogError("Log>>> 抢位置云端逻辑实现 id:" + id + ", score:" + score);
        string curName = LoginManager.Instance.userInfo.userName;
        string curNick = LoginManager.Instance.userInfo.nickName;
        int roleId = LoginManager.Instance.userInfo.roleType;
        int equipId = LoginManager.Instance.userInfo.instrumentId;
        int addAwardCount = 1;
        int limitCount = 10000;
        int goodsId = 0;
        
        FightSongInfoLocal localInfo = GetFightSongLocal(id);
        if(localInfo != null)
        {
            addAwardCount = localInfo.goodsCountByTime;
            limitCount = localInfo.goodsMostCount;
            goodsId = localInfo.goodsId;
        }
        BmobKV parms = new BmobKV();
        parms.Put("userName", curName);
        parms.Put("userNick", curNick);
        parms.Put("id", id.ToString());
        parms.Put("score", score.ToString());
        parms.Put("roleId", roleId.ToString());
        parms.Put("equipId", equipId.ToString());
        parms.Put("award", addAwardCount.ToString());
        parms.Put("awardLimit", limitCount.ToString());
        parms.Put("goodsId", goodsId.ToString());

        LoginManager.Instance.Bmob.Endpoint<Hashtable>("OccupyFightSong", parms, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
            Hashtable h = resp.data;

            foreach (object k in h.Keys)
            {
                Debug.Log("OccupyFightSong>> key:" + k);
            }
            // The response must carry isOccupySuccess with a value whose string form bool.Parse
            // accepts, such as "True" or "false".
            string str = h["isOccupySuccess"].ToString();
            bool isSuccess = bool.Parse(str);
            if (isSuccess)
            {
                Debug.Log("OccupyFightSongByEndpoit>>> 占领成功！");
                challengeId = id;
                occupyCompleteCallback = callback;
                // The two calls start side by side and neither waits for the other, so the order
                // in which the occupy callback and the award collection finish is not fixed.
                GetAllFightSongInfoByCloud(GetAllFightSongByOccupyComplete); //获取最新斗歌信息
                SetCurrentFightSongId(challengeId, OnSetCurrentFightSongComplete); //保存更新当前占领的位置
            }
            else
            {
                Debug.Log("OccupyFightSongByEndpoit>>> 占领失败！");
                if (callback != null)
                {
                    callback(isSuccess);
                }
            }

        });
    }

    /// <summary>
    /// Runs once the user's current position is saved. lastFightId was captured in
    /// SetCurrentFightSongId before that save, so the award collected here belongs to the position
    /// just left. GetAwardById does nothing if that id has no entry in the user cache.
    /// </summary>
    private void OnSetCurrentFightSongComplete()
    {
        Debug.Log("OnSetCurrentFightSongComplete>>> 更新保存用户 当前占领位置完成，可以领取上次占领位置奖励==>> id:" + lastFightId);
        GetAwardById(lastFightId);
    }

    //测试方法
    private void OccupyFightSongByEndpoit2(string userName, int id, int score, OccupyComplete callback = null)
    {
        // Test variant of the occupy call. It takes the user name as an argument, sends the
        // position id as the award value and sends no award limit or goods id. It calls back with
        // the parsed result without refreshing any cache, and a request error ends with only a log
        // line.
        Debug.Log("OccupyFightSongByEndpoit...");

        string curNick = LoginManager.Instance.userInfo.nickName;
        int roleId = LoginManager.Instance.userInfo.roleType;
        int equipId = LoginManager.Instance.userInfo.instrumentId;
        int addCount = 1;
        BmobKV parms = new BmobKV();
        parms.Put("userName", userName);
        parms.Put("userNick", curNick);
        parms.Put("id", id.ToString());
        parms.Put("score", score.ToString());
        parms.Put("roleId", roleId.ToString());
        parms.Put("equipId", equipId.ToString());
        parms.Put("award", id.ToString());

        LoginManager.Instance.Bmob.Endpoint<Hashtable>("OccupyFightSong", parms, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            Hashtable h = resp.data;

            foreach (object k in h.Keys)
            {
                Debug.Log("OccupyFightSong>> key:" + k);
            }
            string str = h["isOccupySuccess"].ToString();
            bool isSuccess = bool.Parse(str);
            if (isSuccess)
            {
                Debug.Log("占领成功！");
            }
            else
            {
                Debug.Log("占领失败！");
            }

            if (callback != null)
            {
                callback(isSuccess);
            }
        });
    }

    /// <summary>
    /// Clears the banked award in the cloud. It updates the current user's row for id with a model
    /// whose only assigned field is award = 0. A query error or a missing row ends with a log line
    /// and no callback, so OnGetFightAwardComplete then never runs and nothing is credited.
    /// </summary>
    private void GetFightAwardByCloud(int id, UpdateComplete callback = null)
    {
        Debug.Log("GetFightAwardByCloud>>>更新领取奖励(领取置零) ");
        string curName = LoginManager.Instance.userInfo.userName;
        List<BmobQuery> list = new List<BmobQuery>();
        BmobQuery bq1 = new BmobQuery();
        bq1.WhereEqualTo("userName", curName);

        BmobQuery bq2 = new BmobQuery();
        bq2.WhereEqualTo("id", id);
        list.Add(bq2);

        bq1.And(list.ToArray());

        LoginManager.Instance.Bmob.Find<FightSongUserModel>("FightSongUser", bq1, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            // A fresh model is sent instead of the fetched row, so award is the only field this
            // update gives a value.
            FightSongUserModel updateModel = new FightSongUserModel();
            updateModel.award = 0;
            FightSongUserModel updatedit = null;
            List<FightSongUserModel> backDatas = resp.results;
            Debug.Log("UpdateFightSongUserInfoCloud>>count:" + backDatas.Count);
            foreach (FightSongUserModel data in backDatas)
            {
                print("UpdateFightSongUserInfoCloud>> " + Util.JsonToString(data));
                updatedit = data;
            }

            if (updatedit != null)
            {
                LoginManager.Instance.Bmob.Update("FightSongUser", updatedit.objectId, updateModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    // The callback runs once the update returns successfully; the error branch
                    // above calls it too.
                    if (callback != null)
                    {
                        callback();
                    }
                    print("GetFightAwardByCloud>>> 保存成功 id:" + id);
                });
            }
            else
            {
                Debug.Log("没有找到奖励记录>>id:" + id);
            }
        });
    }
    //--------------------------------------------------------------------------
    public void TestAdd()
    {
        // Sends eight test occupations. i = 0..7 gives ids 1..8, names TestUser1..TestUser8 and
        // scores 100..800; for example, i = 2 gives id 3, TestUser3 and score 300.
        for(int i = 0; i < 8; i++)
        {
            int id = i + 1;
            string tUser = "TestUser" + id;

            int score = 100 * id;
            OccupyFightSongByEndpoit2(tUser, id, score);
        }
    }

    //测试服务器逻辑
    private void TestEndpoit()
    {
        // Calls the ResetFightSong endpoint with fixed test values and only logs what comes back;
        // no cache is changed.
        Debug.Log("TestEndpoit...");
        BmobKV paramValue = new BmobKV();
        string curName = LoginManager.Instance.userInfo.userName;
        paramValue.Put("userName", "sampleplayer");
        paramValue.Put("userNick", "TTTTT");
        paramValue.Put("id", "1");
        paramValue.Put("score", "1000");
        paramValue.Put("roleId", "1001");
        paramValue.Put("equipId", "1001");
        LoginManager.Instance.Bmob.Endpoint<Hashtable>("ResetFightSong", paramValue, (resp2, exception2) =>
        {
            if (exception2 != null)
            {
                print("查询失败, 失败原因为： " + exception2.Message);
                return;
            }
            Hashtable h = resp2.data;
            if (h == null)
            {
                Debug.Log("rank return data null");
                return;
            }
            foreach (object o in h.Values)
            {
                Debug.Log("InitEndpoit>> Values:" + h.Values);
            }
            int a = 0;
        });

    }

    /// <summary>
    /// Logging callback that prints the current position saved on the user.
    /// </summary>
    private void OnTestSetComplete()
    {
        Debug.Log("current fightsong>>id:" + LoginManager.Instance.userInfo.currentFightSongId);
    }

    /// <summary>
    /// Logging callback for GetCurrentFightSongUser; a null info means no row was found for the
    /// saved position.
    /// </summary>
    private void GetCuurentComplete(FightSongUserInfo info)
    {
        if(info != null)
        {
            Debug.Log("GetCuurentComplete>>" + info.id + ", isOccupy:" + info.isOccupy + ", isRobbed:" + info.isRobbed);
        }
        else
        {
            Debug.Log("没有找到当前的位置！");
        }
    }
    //-------------------------------数据转换---------------------------------------
    private void FightSongInfoLocalInit()
    {
        // Builds fightSongLocalDict from FightSong_Base, reading rows keyed "1" through count as
        // strings. Each entry is keyed by its ID_Zone column, not by the row number; for example,
        // row "3" with ID_Zone 12 is stored under 12. A count of 0 leaves the cache empty.
        int count = ConfigPool.Instance.GetCount("FightSong_Base");

        for (int i = 1; i <= count; i++)
        {
            FightSongInfoLocal info = new FightSongInfoLocal();

            info.id = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "ID_Zone");

            info.vocalId = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Vocal_ID");

            // passScore and seizeScore are both read from Target_Score, so the two fields always
            // hold the same value.
            info.passScore = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Target_Score");

            info.getPrestige = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Reputation");

            info.seizeScore = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Target_Score");

            info.goodsId = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Item_ID");

            // goodsIcon is kept as a string because GetAwardGoods switches on it to decide what to
            // credit.
            info.goodsIcon = ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Source_Icon").ToString();

            info.goodsMostCount = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Value_Max");

            // goodsCountByTime and goodsMostCount become the award and awardLimit values sent to
            // the occupy endpoint and copied into new user rows.
            info.goodsCountByTime = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Value");

            // This value is not read from the table; every entry gets 120.
            info.goodsNeedTime = 120;

            // Three item slots, each pairing a Tags column with its Odds_Tags column.
            info.itemId1 = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Tags1");

            info.weight1 = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Odds_Tags1");

            info.itemId2 = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Tags2");

            info.weight2 = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Odds_Tags2");

            info.itemId3 = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Tags3");

            info.weight3 = (int)ConfigPool.Instance.GetConfigValue("FightSong_Base", i.ToString(), "Odds_Tags3");


            AddFightSongLocal(info);
        }
    }

    //------------------------------向外接口-----------------------------------------

    //刷新所有战斗歌按钮
    public void UpdateAllFightSong(FightSongManager.UpdateComplete callback = null)
    {
        // Public wrapper for the full song reload. It does not reload the user rows.
        GetAllFightSongInfoByCloud(callback);
    }

    //刷新战斗歌按钮 （按id）
    public void UpdateFightSongById(int id, UpdateComplete callback = null)
    {
        // Public wrapper that refreshes one song entry from the cloud.
        GetFightSongInfoByCloud(id, callback);
    }

    //斗歌挑战胜利抢位置 更新战斗歌按钮和战斗歌与个人的状态 （按id）
    public void OccupyFightSong(int id, int score, OccupyComplete callback = null)
    {
        Debug.Log("OccupyFightSong>>>斗歌抢位置 id:" + id + ", score:" + score);
        // Rejects locally when the cached score is at least as high as the new one. For example, a
        // cached 500 rejects 500 and lets 501 through. With no cached entry, the endpoint's
        // isOccupySuccess value alone decides.
        FightSongInfo _info = GetFightSong(id);
        if(_info != null && score <= _info.score)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        challengeId = id;
        OccupyFightSongByEndpoit(id, score, callback);
    }

    /// <summary>
    /// Second link of the post-occupation reload: once the song rows are in, the user's rows
    /// reload, and only then is the occupy callback called.
    /// </summary>
    private void GetAllFightSongByOccupyComplete()
    {
        GetAllFightSongUserInfoByCloud(GetAllFightSongUserByOccupyComplete);
    }

    /// <summary>
    /// Last link. occupyCompleteCallback is not cleared afterwards; it keeps its value until the
    /// next successful occupation sets it again.
    /// </summary>
    private void GetAllFightSongUserByOccupyComplete()
    {
        if (occupyCompleteCallback != null)
        {
            occupyCompleteCallback(true);
        }
    }

    //通过歌曲闯过关卡
    public void UnlockFightSong(int id, UpdateComplete callback = null)
    {
        // Creates the current user's row for a song when the user cache has none, with every flag
        // false, zero counters and all three times set to now. Reward settings come from the
        // config entry when there is one and stay 0 otherwise. An id that is already cached just
        // calls back, with no cloud write.
        FightSongUserInfo info = GetFightSongUser(id);
        
        if (info != null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        info = new FightSongUserInfo();
        info.id = id;
        info.isPass = false;
        info.isOccupy = false;
        info.isRobbed = false;
        info.awardCount = 0;
        info.beginTime = System.DateTime.Now;
        info.endTime = System.DateTime.Now;
        info.lastTime = System.DateTime.Now;
        info.roundAward = 0;
        info.awardLimit = 0;
        info.goodsId = 0;
        FightSongInfoLocal localInfo = GetFightSongLocal(id);
        if (localInfo != null)
        {
            info.roundAward = localInfo.goodsCountByTime;
            info.awardLimit = localInfo.goodsMostCount;
            info.goodsId = localInfo.goodsId;
        }
        else
        {

        }

        // When the upsert ends in a create, it also adds this new entry to the user cache.
        UpdateFightSongUserInfoCloud(info, callback);
    }

    //通过关卡
    public void PassFightSong(int id, UpdateComplete callback = null)
    {
        // Marks id as passed in the cloud and then unlocks id - 1; for example, passing 5 unlocks
        // 4. For id 1 or lower, nextUnlockSongId is 0 or less, so OnPassFightSongComplete unlocks
        // nothing and the stored callback is not called.
        FightSongUserModel model = new FightSongUserModel();
        model.id = id;
        model.isPass = true;
        UpdateFightSongPassStateCloud(model, OnPassFightSongComplete);
        // Both fields are read only in OnPassFightSongComplete, and a later PassFightSong call
        // overwrites them.
        passFighSongCallback = callback;
        nextUnlockSongId = id - 1;
    }

    private void OnPassFightSongComplete()
    {
        // The pending id is reset after the unlock starts, so a repeated completion does not
        // unlock again. passFighSongCallback is handed on and left in its field.
        if (nextUnlockSongId > 0)
        {
            UnlockFightSong(nextUnlockSongId, passFighSongCallback);
            nextUnlockSongId = -1;
        }
    }

    /// <summary>
    /// Starts collecting the award banked for a position. It needs an entry in the user cache for
    /// id and otherwise returns without calling back. The decision to pay is made on the awardCount
    /// of the row re-read from the cloud, not on the cached one.
    /// </summary>
    public void GetAwardById(int id, UpdateComplete callback = null)
    {
        FightSongUserInfo info = GetFightSongUser(id);
        if(info == null)
        {
            return;
        }
        Debug.LogError("GetAwardById>>> 开始领取占领奖励 id:" + id);
        getAwardCallback = callback;
        GetFightSongUserInfoByCloud(id, OnGetFightSongUserComplete);
    }

    private void OnGetFightSongUserComplete(FightSongUserInfo info)
    {
        // Continues only when the fresh row has awardCount above 0. For example, a count of 30 is
        // saved in curFightSongUserInfo, the cloud award is set to 0, and the 30 are credited
        // after that update returns.
        if(info != null)
        {
            Debug.Log("OnGetFightSongUserComplete>>获得战斗歌曲信息 id:" + info.id + ", goodsId:" + info.goodsId + ",count:" + info.awardCount);

            if (info.awardCount > 0)
            {
                curFightSongUserInfo = info;
                GetFightAwardByCloud(info.id, OnGetFightAwardComplete);
            }
        }
        else
        {
            
        }
        // Runs in every case, including a null info or a zero count, and is not cleared
        // afterwards.
        if(getAwardCallback != null)
        {
            getAwardCallback();
        }
    }

    //领取成功发战斗物品 更新战斗歌与个人的状态 （按id）
    private void OnGetFightAwardComplete()
    {
        // Credits the entry saved in OnGetFightSongUserComplete; curFightSongUserInfo keeps
        // pointing at it afterwards.
        if(curFightSongUserInfo != null)
        {
            GetAwardGoods(curFightSongUserInfo);
        }
    }

    private void GetAwardGoods(FightSongUserInfo info)
    {
        // Credits info.awardCount as coins, diamonds or prestige according to the config entry's
        // goodsIcon string, and also reports diamond gains through Engin_TalkingDataGA. An
        // unmatched icon credits nothing. A song without a config entry returns before awardCount
        // is reset.
        FightSongInfoLocal localInfo = GetFightSongLocal(info.id);
        if(localInfo == null)
        {
            return;
        }
        Debug.Log("GetAwardGoods>>领取战斗奖励物品 id: " + info.id + ", count:" + info.awardCount + ", goodsIcon:" + localInfo.goodsIcon);

        switch (localInfo.goodsIcon)
        {
            case "jinbi":
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.coin, info.awardCount);
                break;
            case "zuanshi":
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, info.awardCount);

                Engin_TalkingDataGA.Instance.OnGetInventedBi(info.awardCount, GetInventedBi_Type.FightSongGet);
                break;
            case "shengwang":
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.prestige, info.awardCount);
                break;
        }
        // info is the object that GetFightSongUserInfoByCloud placed in the user cache, so this
        // reset also shows the award as collected in the cache.
        info.awardCount = 0;
    }

    //用户保存当前占领位置
    public void SetCurrentFightSongId(int id, UserInfo.UpdateUserInfoComplete callback = null)
    {
        // Stores the old position in lastFightId before saving the new one, for
        // OnSetCurrentFightSongComplete to collect its award. Asking for the position already held
        // returns without calling back, so no award is collected in that case.
        lastFightId = LoginManager.Instance.userInfo.currentFightSongId;
        int curId = LoginManager.Instance.userInfo.currentFightSongId;
        if (id == curId)
        {
            return;
        }
        Debug.Log("更新当前占领位置记录！>> " + id);
        LoginManager.Instance.userInfo.UpdateCurrentFightSong(id, callback);
    }

    //获取当前占领位置
    public void GetCurrentFightSongUser(GetMyFightSongComplete callback = null)
    {
        // Looks up the cloud row for the position saved on the user. A second call before the
        // first answers replaces the stored callback, so only the newer caller is told.
        getCurrentFightSongCallback = callback;
        int curId = LoginManager.Instance.userInfo.currentFightSongId;
        Debug.Log("GetCurrentFightSongUser>>当前最新斗歌占领位置:" + curId);
        GetFightSongUserInfoByCloud(curId, GetCurrentFightSongUserComplete);
    }

    private void GetCurrentFightSongUserComplete(FightSongUserInfo info)
    {
        if(getCurrentFightSongCallback != null)
        {
            getCurrentFightSongCallback(info);
        }
        getCurrentFightSongCallback = null;
    }

    //_进入某一关时使用
    public int TaskPassFightSong(int _id)
    {
        // Returns _id when the user cache holds an entry for it, passed or not, and 0 otherwise.
        // For example, an unlocked but unpassed song 4 gives 4, and an id never unlocked gives 0.
        int taskId = 0;
        FightSongUserInfo fightSongUserInfo = GetFightSongUser(_id);
        if (fightSongUserInfo != null)
        {
            taskId = _id;
            if (fightSongUserInfo.isPass)
            {
                return taskId;
            }
        }
        return taskId;
    }

    
}

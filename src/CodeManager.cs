/*
 * Redeems activation codes for gift packs kept in the Bmob tables "CodeInfo", "AwardInfo" and
 * "AwardUserInfo", and lets callers add or clear codes and packs. A redemption is a chain of
 * asynchronous Bmob queries. GetAwardByCode looks up the code, OnFindCodeComplete checks it and
 * looks up its pack, OnFindAwardComplete checks the pack and looks up this user's claim record,
 * and OnFingAwardUserComplete grants the items, writes the claim and marks the code used. Every
 * stage reports through the one stored getAwardByCodeCallback, and currentCodeInfo and
 * currentAwardInfo carry state between stages, so overlapping redemptions overwrite each other's
 * state. Granted items go three ways: currency onto the user record, and boxes and backpack items
 * written one by one by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cn.bmob.api;
using cn.bmob.response;
using AlvadexTool;
using cn.bmob.io;
using cn.bmob.http;

public class CodeManager : MonoBehaviour
{
    /// <summary>
    /// Result codes passed to this delegate: 0 granted, 1 code already used, 2 code expired, 3 code
    /// not found, 4 pack expired, 5 pack not found, 6 pack already claimed by this user; msg
    /// carries the matching text for display.
    /// </summary>
    public delegate void GetAwardByCodeDel(int result, string msg);
    /// <summary>
    /// Holds the callback of the redemption in progress; each GetAwardByCode replaces it, and every
    /// stage of the chain reads it and skips reporting when it is null.
    /// </summary>
    private GetAwardByCodeDel getAwardByCodeCallback;
    /// <summary>
    /// Set in Awake, so when several instances exist the last one to wake is the one other code
    /// reaches.
    /// </summary>
    public static CodeManager Instance { get; private set; }
   
    /// <summary>
    /// Set only once a code has passed the used and expiry checks; later stages read its code for
    /// the claim record and flip its isAwarded before saving it back.
    /// </summary>
    public CodeInfo currentCodeInfo;    // 当前的激活码信息
    public AwardInfo currentAwardInfo;  // 当前的礼包信息

    /// <summary>
    /// ClearCodeComplete fires once per successfully deleted code row with that row's code, while
    /// ClearAwardComplete fires once with the pack id after the deletes have been issued.
    /// </summary>
    public delegate void ClearCodeComplete(string code);
    public delegate void ClearAwardComplete(int id);
    // 增加和清除激活码信息
    public delegate void QueryFindCodeComplete(CodeInfo info);

    public delegate void QueryFindAwardComplete(AwardInfo info);
    public delegate void QueryFindAllAwardComplete(List<AwardInfo> awardList);
    public delegate void QueryFindAwardUserComplete(AwardUserInfo info);
    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    #region 信息同步到bmob

    /// <summary>
    /// 添加激活码到bmob
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    private void UpdateCodeInfoCloud(CodeInfo info, QueryFindCodeComplete callback = null)
    {
        // Upserts by code: when a row matches, only isAwarded is set on the update model;
        // otherwise a full row is created. If several rows share the code, the last one in the
        // results is updated. The callback runs only after a successful save; a failed query or
        // save just logs, and the caller hears nothing.
        CodeModel model = null;
        BmobQuery query = new BmobQuery();

        query.WhereEqualTo("code", info.code);
        LoginManager.Instance.Bmob.Find<CodeModel>("CodeInfo", query, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<CodeModel> l = resp.results;
            foreach (CodeModel l2 in l)
            {
                print("UpdateCodeInfoCloud>>返回对象： " + Util.JsonToString(l2));
                model = l2;
            }

            if (model != null)
            {
                CodeModel newModel = new CodeModel();
                newModel.isAwarded = new BmobBoolean(info.isAwarded);
                LoginManager.Instance.Bmob.Update("CodeInfo", model.objectId, newModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        return;
                    }
                    if (callback != null)
                        callback(info);
                    print("UpdateCodeInfoCloud>>保存成功1, @");
                });

            }
            else
            {
                CodeModel newModel = new CodeModel();
                newModel.code = info.code;
                newModel.awardId = new BmobInt(info.awardId);
                newModel.name = info.name;
                newModel.endDate = new BmobDate(info.endDate);
                // The second assignment overwrites this one, so the stored flag is the one taken
                // from info.
                newModel.isAwarded = new BmobBoolean(false);
                newModel.isAwarded = new BmobBoolean(info.isAwarded);
                LoginManager.Instance.Bmob.Create("CodeInfo", newModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("UpdateCodeInfoCloud>>保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                    if (callback != null)
                        callback(info);
                    print("UpdateCodeInfoCloud >>保存成功2, @" + resp2.createdAt);
                });
            }
        });
    }

    /// <summary>
    ///清除激活码到bmob
    /// </summary>
    /// <param name="awardId"></param>
    /// <param name="callback"></param>
    private void ClearCodeInfoCloud(int awardId, ClearCodeComplete callback = null)
    {
        Debug.Log("ClearCodeInfoCloud");
        BmobQuery query = new BmobQuery();

        query.WhereEqualTo("awardId", awardId);
        LoginManager.Instance.Bmob.Find<CodeModel>("CodeInfo", query, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<CodeModel> l = resp.results;
            Debug.Log("ClearCodeInfoCloud>>返回个数" + l.Count);
            foreach (CodeModel l2 in l)
            {
                // Each delete stands alone; one that fails is logged and skipped without stopping
                // the others.
                LoginManager.Instance.Bmob.Delete("CodeInfo", l2.objectId, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                    if (callback != null)
                        callback(l2.code);
                });
            }
        });
    }

    /// <summary>
    /// 通过Code查找激活码信息
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callback"></param>
    private void FindCodeCloud(string code, QueryFindCodeComplete callback = null)
    {
        // With no LoginManager instance nothing is queried and the callback never runs, so a
        // redemption started here ends with no result.
        if (LoginManager.Instance)
        {
            CodeModel model = null;
            BmobQuery query = new BmobQuery();

            query.WhereEqualTo("code", code);
            LoginManager.Instance.Bmob.Find<CodeModel>("CodeInfo", query, (resp, exception) => {
                if (exception != null)
                {
                    // A failed query returns without calling back, so the redemption chain stops
                    // here with no result code.
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }

                List<CodeModel> l = resp.results;
                // If several rows share the code, the last one returned is used; with none, model
                // stays null.
                foreach (CodeModel l2 in l)
                {
                    print("DeleteMailUserInfoCloud>>返回对象： " + Util.JsonToString(l2));
                    model = l2;

                }
                // The null-or-found model goes straight to CodeInfo.GetInfoByModel;
                // OnFindCodeComplete treats a null result as an unknown code.
                CodeInfo info = CodeInfo.GetInfoByModel(model);
                if (callback != null)
                {
                    callback(info);
                }
            });
        }
    }

    /// <summary>
    /// 获得激活码信息
    /// </summary>
    /// <param name="info"></param>
    private void OnFindCodeComplete(CodeInfo info)
    {
        // Checks run in a fixed order: used first, then expiry against local time, then the pack
        // lookup. A code that is both used and expired reports 1, not 2. For example, isAwarded
        // false with endDate yesterday reports 2, and isAwarded false with endDate tomorrow moves
        // on to FindAwardCloud.
        if (info != null)
        {
            if (info.isAwarded)
            {
                Debug.Log("激活码已被领取了！");
                if (getAwardByCodeCallback != null)
                    getAwardByCodeCallback(1, "该激活码已被使用过了。");
            }
            else if (info.endDate < System.DateTime.Now)
            {
                Debug.Log("该激活码已经过期！");
                if (getAwardByCodeCallback != null)
                    getAwardByCodeCallback(2, "该激活码已经过期。");
            }
            else
            {
                Debug.Log("激活码可以领取");

                // Stored before the pack lookup because OnFingAwardUserComplete later needs this
                // code to write the claim and mark it used.
                currentCodeInfo = info;
                // 查询当前激活码对应的礼包
                FindAwardCloud(info.awardId, OnFindAwardComplete);
            }
        }
        else
        {
            Debug.Log("激活码不存在！");
            if (getAwardByCodeCallback != null)
                getAwardByCodeCallback(3, "该激活码不存在。");
        }
    }

    /// <summary>
    /// 增加礼包添加到bmob
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    private void UpdateAwardInfoCloud(AwardInfo info, QueryFindAwardComplete callback = null)
    {
        // Upserts a pack by its numeric id: an existing row gets name, content and endDate
        // rewritten with id kept, and a missing one is created with all four. Unlike the code
        // upsert, every failure also calls back with null, so callers can tell success from
        // failure.
        AwardModel model = null;
        BmobQuery query = new BmobQuery();

        query.WhereEqualTo("id", info.id);
        LoginManager.Instance.Bmob.Find<AwardModel>("AwardInfo", query, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null)
                    callback(null);
                return;
            }

            List<AwardModel> l = resp.results;
            Debug.Log("UpdateAwardCloud>>返回个数" + l.Count);
            foreach (AwardModel l2 in l)
            {
                print("UpdateAwardCloud>>返回对象： " + Util.JsonToString(l2));
                model = l2;
            }

            if (model != null)
            {
                AwardModel newModel = new AwardModel();
                newModel.name = info.name;
                newModel.content = info.content;
                newModel.endDate = new BmobDate(info.endDate);

                LoginManager.Instance.Bmob.Update("AwardInfo", model.objectId, newModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        if (callback != null)
                            callback(null);

                        return;
                    }
                    if (callback != null)
                        callback(info);
                    print("UpdateAwardCloud>>保存成功1, @");
                });

            }
            else
            {
                AwardModel newModel = new AwardModel();
                newModel.id = new BmobInt(info.id);
                newModel.name = info.name;
                newModel.content = info.content;
                newModel.endDate = new BmobDate(info.endDate);
                LoginManager.Instance.Bmob.Create("AwardInfo", newModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("UpdateAwardCloud>>保存失败2, 失败原因为： " + exception2.Message);
                        if (callback != null)
                            callback(null);

                        return;
                    }
                    if (callback != null)
                        callback(info);
                    print("UpdateAwardCloud >>保存成功2, @" + resp2.createdAt);
                });
            }
        });
    }


    /// <summary>
    /// 清除礼包到bmob
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    private void ClearAwardInfoCloud(int id, ClearAwardComplete callback = null)
    {
        // Deletes every AwardInfo row with this id, one Delete per row, without touching the codes
        // that point at it; ClearCodeInfo does that separately.
        Debug.Log("ClearCodeInfoCloud");
        BmobQuery query = new BmobQuery();

        query.WhereEqualTo("id", id);
        LoginManager.Instance.Bmob.Find<AwardModel>("AwardInfo", query, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<AwardModel> l = resp.results;
            Debug.Log("ClearAwardInfoCloud>>返回个数" + l.Count);
            foreach (AwardModel l2 in l)
            {
                print("ClearAwardInfoCloud>>返回对象： " + Util.JsonToString(l2));
                LoginManager.Instance.Bmob.Delete("AwardInfo", l2.objectId, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                });
            }
            // Runs right after the deletes are issued, not after they finish, and also when no row
            // matched; a delete that later fails does not change what the caller was told.
            if (callback != null)
                callback(id);
        });
    }

    /// <summary>
    /// 通过编号查找礼包信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    private void FindAwardCloud(int id, QueryFindAwardComplete callback = null)
    {
        // Same pattern as FindCodeCloud: no LoginManager or a failed query means no callback, and
        // with several matches the last row wins.
        if (LoginManager.Instance)
        {
            AwardModel model = null;
            BmobQuery query = new BmobQuery();

            query.WhereEqualTo("id", id);
            LoginManager.Instance.Bmob.Find<AwardModel>("AwardInfo", query, (resp, exception) => {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }

                List<AwardModel> l = resp.results;
                Debug.Log("FindAwardCloud>>返回个数" + l.Count);
                foreach (AwardModel l2 in l)
                {
                    print("FindAwardCloud>>返回对象： " + Util.JsonToString(l2));
                    model = l2;

                }
                // model is still null when no row has this id; OnFindAwardComplete maps a null
                // info to result 5.
                AwardInfo info = AwardInfo.GetInfoByModel(model);
                if (callback != null)
                {
                    callback(info);
                }
            });
        }
    }

    /// <summary>
    /// 通过查找所有礼包信息
    /// </summary>
    /// <param name="callback"></param>
    private void FindAllWardCloud(QueryFindAllAwardComplete callback = null)
    {
        // The query has no conditions, so it asks for every AwardInfo row; each is converted and
        // collected in server order.
        AwardModel model = null;
        BmobQuery query = new BmobQuery();

        LoginManager.Instance.Bmob.Find<AwardModel>("AwardInfo", query, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<AwardModel> l = resp.results;
            List<AwardInfo> infoList = new List<AwardInfo>();
            Debug.Log("FindAwardCloud>>返回个数" + l.Count);
            foreach (AwardModel l2 in l)
            {
                print("FindAwardCloud>>返回对象： " + Util.JsonToString(l2));
                model = l2;
                AwardInfo info = AwardInfo.GetInfoByModel(model);
                infoList.Add(info);

            }

            // With zero rows the callback still runs, with an empty list; a failed query skips it
            // entirely.
            if (callback != null)
            {
                callback(infoList);
            }
        });
    }


    /// <summary>
    /// 获得礼包奖励信息
    /// </summary>
    /// <param name="info"></param>
    private void OnFindAwardComplete(AwardInfo info)
    {
        // Pack expiry is checked only after the code itself passed its checks. For example, a pack
        // whose endDate is past reports 4 even when the code is still valid.
        if (info != null)
        {
            Debug.Log("查找到礼品包" + info.id + " " + info.name);
            if (info.endDate < System.DateTime.Now)
            {
                Debug.Log("礼包过期了:" + info.id);
                if (getAwardByCodeCallback != null)
                    getAwardByCodeCallback(4, "很抱歉，礼包已经过期了。");
            }
            else
            {
                Debug.Log("检查是否已经领取了这个礼包:" + info.id);
                // Kept for OnFingAwardUserComplete, which grants this pack and records its id.
                currentAwardInfo = info;
                FindAwardUserCloud(info.id, OnFingAwardUserComplete);
            }
        }
        else
        {
            Debug.Log("没有找到礼包");
            if (getAwardByCodeCallback != null)
                getAwardByCodeCallback(5, "很抱歉，没有找到对应的礼包。");
        }
    }

    /// <summary>
    /// 增加礼包领取记录到bmob
    /// </summary>
    /// <param name="id"></param>
    private void AddAwardUserCloud(int id)
    {
        // Writes a claim record keyed by pack id and user name only when none exists yet, so
        // repeated calls create one record. It reads currentCodeInfo for the code field, so it
        // must run after a code has been accepted. Failures are only logged.
        string uname = LoginManager.Instance.userInfo.userName;
        AwardUserModel model = null;
        BmobQuery query = new BmobQuery();

        query.WhereEqualTo("id", id);
        query.WhereEqualTo("userName", uname);
        LoginManager.Instance.Bmob.Find<AwardUserModel>("AwardUserInfo", query, (resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<AwardUserModel> l = resp.results;
            Debug.Log("AddAwardUserCloud>>返回个数" + l.Count);
            foreach (AwardUserModel l2 in l)
            {
                print("AddAwardUserCloud>>返回对象： " + Util.JsonToString(l2));
                model = l2;
            }

            if (model == null)
            {
                AwardUserModel newModel = new AwardUserModel();

                newModel.id = new BmobInt(id);
                newModel.userName = uname;
                newModel.code = currentCodeInfo.code;
                newModel.nick = LoginManager.Instance.userInfo.nickName;
                newModel.getDate = new BmobDate(System.DateTime.Now);

                LoginManager.Instance.Bmob.Create("AwardUserInfo", newModel, (resp2, exception2) =>
                {
                    if (exception2 != null)
                    {
                        print("AddAwardUserCloud>>保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                    print("AddAwardUserCloud >>保存成功2, @" + resp2.createdAt);
                });
            }
        });
    }


    /// <summary>
    /// Empty; nothing in this class calls it.
    /// </summary>
    private void UpdateAwardUserGetTime()
    {
      
    }
    /// <summary>
    /// 通过username查找礼包信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    private void FindAwardUserCloud(int id, QueryFindAwardUserComplete callback = null)
    {
        // Searches AwardUserInfo for this pack id and the logged-in user's name. An empty user
        // name only logs and never calls back, which stops the redemption without a result.
        if (LoginManager.Instance)
        {
            string uname = LoginManager.Instance.userInfo.userName ;
            if (!string.IsNullOrEmpty(uname))
            {
                AwardUserModel model = null;
                BmobQuery query = new BmobQuery();

                query.WhereEqualTo("id", id);
                query.WhereEqualTo("userName", uname);
                LoginManager.Instance.Bmob.Find<AwardUserModel>("AwardUserInfo", query, (resp, exception) => {
                    if (exception != null)
                    {
                        print("查询失败, 失败原因为： " + exception.Message);
                        return;
                    }

                    List<AwardUserModel> l = resp.results;
                    Debug.Log("FindAwardUserCloud>>返回个数" + l.Count);
                    foreach (AwardUserModel l2 in l)
                    {
                        print("FindAwardUserCloud>>返回对象： " + Util.JsonToString(l2));
                        model = l2;
                    }
                    // A null info here means no claim record exists, which is what allows the
                    // grant.
                    AwardUserInfo info = AwardUserInfo.GetInfoByModel(model);
                    if (callback != null)
                    {
                        callback(info);
                    }
                });
            }
            else
                Debug.Log("username is null or empty!");
        }
    }

    /// <summary>
    /// 获得礼包领取信息
    /// </summary>
    /// <param name="info"></param>
    private void OnFingAwardUserComplete(AwardUserInfo info)
    {
        // A found record reports 6. Otherwise the grant happens in order: GetAward applies the
        // items and already reports 0, and only then are the claim record and the used flag sent
        // to Bmob. Those two saves are not awaited, so success is reported before they are stored.
        if (info != null)
        {
            if (getAwardByCodeCallback != null)
                getAwardByCodeCallback(6, "您已经领取过相同的礼包了！");
        }
        else
        {
            GetAward(currentAwardInfo);
            AddAwardUserCloud(currentAwardInfo.id);
            currentCodeInfo.isAwarded = true;
            UpdateCodeInfoCloud(currentCodeInfo);
        }
    }

    /// <summary>
    /// Filled only through AddAwardBackpack; GetAward reads nothing from it but its count for
    /// logging.
    /// </summary>
    public Dictionary<int, BackpackInfo> awardBackpackDict = new Dictionary<int, BackpackInfo>();

    /// <summary>
    /// Both lists are replaced at the start of each GetAward and handed to the coroutine, which
    /// keeps its own reference to them.
    /// </summary>
    private List<BackpackInfo> bpList = new List<BackpackInfo>();
    private List<BoxInfo> boxList = new List<BoxInfo>();
    /// <summary>
    /// 领取礼包
    /// </summary>
    /// <param name="info"></param>
    void GetAward(AwardInfo info)
    {
        // content is a list of "itemId,count" pairs joined by '|'. For example
        // "302001,10|302003,10" splits into two segments that raise coin and physical by 10 each.
        // A segment without a comma or with non-numeric parts throws from the indexing or
        // int.Parse before anything is applied.
        bpList = new List<BackpackInfo>();
        boxList = new List<BoxInfo>();
        string str = info.content;    // 302001,10|302003,10
        string[] ss = str.Split('|');
        string strGet = " 成功领取礼包:";
        UserModel umodel = new UserModel();
        int getCoinCount = 0;
        foreach (string s in ss)
        {
            string[] sss = s.Split(',');

            int itemId = int.Parse(sss[0]);
            int itemCount = int.Parse(sss[1]);

            InventoryItem item = InventoryManager.InventoryItems[itemId];

            // Segments whose item is null are skipped silently and left out of the message.
            if (item != null)
            {
                strGet += item.Name + "x" + itemCount + ",";

                // Type 3 with subtype 3 is a box: the queued count is the absolute total. For
                // example, a user holding 2 of the box who receives 5 gets an entry with count 7,
                // or 5 when no box info exists.
                if (item.Type == 3 && item.Subtype == 3)
                {
                    Debug.Log("领取礼包>>> 宝箱类型: " + itemId + "," + itemCount);
                    BoxInfo boxinfo = BoxInfoManager.Instance.GetBoxInfo(itemId);
                    int boxCount = 0;
                    if (boxinfo == null)
                        boxCount = itemCount;
                    else
                        boxCount = boxinfo.count + itemCount;

                    BoxInfo boxadd = new BoxInfo();
                    boxadd.id = itemId;
                    boxadd.count = boxCount;
                    boxList.Add(boxadd);

                }
                else if (item.Type == 3 && item.Subtype == 2)
                {
                    Debug.Log("领取礼包>>> 基础货币类型: " + itemId + "," + itemCount);
                    // 基础货币
                    getCoinCount++;
                    if (itemId == 302001)
                    {
                        umodel.coin = new cn.bmob.io.BmobInt( LoginManager.Instance.userInfo.coin + itemCount);
                    }
                    else if (itemId == 302002)
                    {
                        umodel.diamond = new cn.bmob.io.BmobInt( LoginManager.Instance.userInfo.diamond + itemCount);
                    }
                    else if (itemId == 302003)
                    {
                        umodel.physical = new cn.bmob.io.BmobInt(LoginManager.Instance.userInfo.physical + itemCount);
                    }
                    else if (itemId == 302004)
                    {
                        umodel.prestige = new cn.bmob.io.BmobInt(LoginManager.Instance.userInfo.prestige + itemCount);
                    }
                    else
                    {
                        // Ids of type 3, subtype 2 outside the four listed are still counted and
                        // named in the message, but change no value.
                        Debug.Log("ERROR：不存在该物品" + itemId);
                    }
                       
                }
                else
                {
                    Debug.Log("领取礼包>>> 背包类型: " + itemId + "," + itemCount);
                    // 背包物品

                    BackpackInfo bpinfo = BackpackInfoMangager.Instance.GetBackpackInfo(itemId);
                    // Backpack items also queue an absolute total: held count plus the amount, or
                    // just the amount when the user holds none. For example, 3 held plus 10
                    // granted queues 13.
                    if (bpinfo == null)
                    {
                        bpinfo = new BackpackInfo();
                        bpinfo.username = LoginManager.Instance.userInfo.userName;
                        bpinfo.id = itemId;
                        bpinfo.count = itemCount;
                      
                    }
                    else
                    {
                        bpinfo.count += itemCount;
                    }

                    BackpackInfo bpadd = new BackpackInfo();
                    bpadd.id = itemId;
                    bpadd.count = bpinfo.count;
                    bpList.Add(bpadd);                                  

                }

            }
        }

        // A single UpdateUserInfo carries every currency change of this pack at once.
        if (getCoinCount>0)
        LoginManager.Instance.userInfo.UpdateUserInfo(umodel);



        // Box and backpack writes continue over later frames, after the success message below has
        // already been sent.
        StartCoroutine(AddBackpackList(boxList, bpList));
        
        Debug.Log("awardBackpackDict: " + awardBackpackDict.Count);


        // The message lists each known item as "Name" + "x" + count followed by a comma, then the
        // closing notice.
        if (getAwardByCodeCallback != null)
        {
            strGet = strGet + "请注意查收！";
            getAwardByCodeCallback(0, strGet);
        }
    }

    /// <summary>
    /// Completion flags the coroutine polls; the completion callbacks set them to true and the
    /// coroutine clears them before each write.
    /// </summary>
    bool bAddBackpack =false;
    bool bAddBox = false;

    /// <summary>
    /// Writes boxes first and then backpack items, one write at a time, waiting frame by frame for
    /// each completion callback before starting the next. If a callback never arrives, the loop
    /// keeps waiting and the items after it are not written.
    /// </summary>
    private IEnumerator AddBackpackList(List<BoxInfo> boxlist, List<BackpackInfo> bplist)
    {
        yield return new WaitForEndOfFrame();
        foreach (BoxInfo info in boxlist)
        {
            // Cleared before the call rather than after it, so a completion that fires during the
            // call is not lost.
            bAddBox = false;
            BoxInfoManager.Instance.UpdateBoxInfo(info.id, info.count, AddBoxComplete);

            while (!bAddBox)
                yield return new WaitForEndOfFrame();
        } 

        yield return new WaitForEndOfFrame();

        foreach (BackpackInfo info in bplist)
        {
            bAddBackpack = false;
            BackpackInfoMangager.Instance.UpdateBackpackCloud(info, AddBackpackComplete);

            while (!bAddBackpack)
                yield return new WaitForEndOfFrame();
        }
    }

    private void AddBackpackComplete(BackpackInfo info)
    {
         bAddBackpack = true;
    }

    private void AddBoxComplete()
    {
          bAddBox = true;
    }



    /// <summary>
    /// Adds only when the id is absent; an existing entry is kept as is.
    /// </summary>
    void AddAwardBackpack(BackpackInfo info)
    {
        BackpackInfo temp = null;
        awardBackpackDict.TryGetValue(info.id, out temp);
        if (temp == null)
        {
            awardBackpackDict.Add(info.id, info);
        }
    }

    /// <summary>
    /// Removes the entry only when one is stored under the id.
    /// </summary>
    void RemoveAwardBackpack(int id)
    {
        BackpackInfo temp = null;
        awardBackpackDict.TryGetValue(id, out temp);
        if (temp !=null)
        {
            awardBackpackDict.Remove(id);
        }
    }

    /// <summary>
    /// Returns null when the id has no entry.
    /// </summary>
    public BackpackInfo GetAwardBackpack(int id)
    {
        BackpackInfo temp = null;
        awardBackpackDict.TryGetValue(id, out temp);
        return temp;
    }

    #endregion 信息同步到bmob



    #region 私有变量


    #endregion


    #region 外部调用接口

    /// <summary>
    /// 清除礼包对应的激活码
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    public void ClearCodeInfo(int id, ClearCodeComplete callback = null)
    {
        // id is a pack id: every code pointing at that pack is deleted.
        ClearCodeInfoCloud(id, callback);
    }

    /// <summary>
    /// 领取礼包
    /// </summary>
    /// <param name="code"></param>
    public void GetAwardByCode(string code, GetAwardByCodeDel callback = null)
    {
        // A null or empty code does nothing at all; the callback is neither stored nor called.
        Debug.Log("GetAwardByCode>> " + code);
        if (!string.IsNullOrEmpty(code))
        {
            // 查询激活码对应的礼包编号
            FindCodeCloud(code, OnFindCodeComplete);

            // Replaces any earlier callback, so a redemption still in flight from an earlier call
            // reports its later results to this caller.
            getAwardByCodeCallback = null;
            getAwardByCodeCallback = callback;
        }
    }

    /// <summary>
    /// 添加激活码
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    public void AddCodeInfoCloud(CodeInfo info, QueryFindCodeComplete callback = null)
    {
        // A null info is ignored and the callback is never called.
        if (info != null)
        UpdateCodeInfoCloud(info, callback);
    }
    /// <summary>
    /// 添加礼包
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    public void AddAwardInfoCloud(AwardInfo info, QueryFindAwardComplete callback = null)
    {
        if (info != null)
            UpdateAwardInfoCloud(info, callback);
    }

    /// <summary>
    /// 清除礼包
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    public void ClearAwardInfo(int id, ClearAwardComplete callback = null)
    {
        ClearAwardInfoCloud(id, callback);
    }

    /// <summary>
    /// Lists every pack through FindAllWardCloud; a failed query never calls back.
    /// </summary>
    public void GetAllAwardInfo( QueryFindAllAwardComplete callback = null)
    {
        FindAllWardCloud(callback);
    }

    #endregion
}

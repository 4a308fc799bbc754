/*
 * Tracks the player's leaderboard position and total score against the Bmob cloud "GameScore"
 * table and cloud endpoints. Outside admin mode, Start fetches the player's own rank and score
 * shortly after load. GetRank loads the leaderboard from the "Rank" endpoint into userRankList.
 * UpdateGameScore adds points to the cached total, writes it to the player's GameScore row, then
 * refreshes the rank. The paths share myRankInfo, curRank and curScore: GetMyRankCloud replaces
 * myRankInfo, the leaderboard load can set its rank, and a successful score update sets its total.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using AlvadexTool;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
using cn.bmob.exception;
using LitJson;

public class RankManager : MonoBehaviour {

    public delegate void QueryGameScoreComplete();
    public delegate void QueryGetRankComplete(List<UserRankInfo> list);
    public delegate void QueryGetMyRankComplete(UserRankInfo info);

    /// <summary>
    /// Latest known entry for the logged-in player; null until a rank fetch or leaderboard load
    /// fills it, and UpdateGameScore uses it to choose its base total.
    /// </summary>
    public UserRankInfo myRankInfo;
    public int curRank;
    public int curScore;
    public List<UserRankInfo> userRankList = new List<UserRankInfo>();
    /// <summary>
    /// Page size for GetRankByCloud and the number of rows InitGameScore writes.
    /// </summary>
    private int rankCount = 100;

    public static RankManager Instance
    {
        get;
        private set;
    }

    // Use this for initialization
    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// The rank fetch coroutine starts only when not in admin mode; LoginManager.Instance is read
    /// directly, so a LoginManager must exist before Start.
    /// </summary>
    void Start() {
        if (LoginManager.Instance.isAdminMode)
        {
            return;
        }
        if (!LoginManager.Instance.isAdminMode)
        {
            StartCoroutine(OnGetMyRank());
        }
    }

    IEnumerator OnGetMyRank() {
        // Waits 0.3 seconds before the first own-rank fetch.
        yield return new WaitForSeconds(0.3F);
        GetMyRankCloud();
    }

    void GetRankComplete()
    {
        foreach (UserRankInfo info in userRankList)
        {
            Debug.Log("user:" + info.userName + ", rank: " + info.rank + ", score:" + info.totalScore);
        }
    }


    /// <summary>
    /// Loads the top rankCount (100) GameScore rows, highest score first, and ranks them by
    /// position: the first row gets rank 1, the hundredth rank 100, and ties get consecutive ranks
    /// in query order. On failure userRankList is left as it was and the callback is not called.
    /// </summary>
    void GetRankByCloud(QueryGameScoreComplete callback = null)
    {
        Debug.Log("GetNoticeByCloud");
        BmobQuery query = new BmobQuery();
        string username = LoginManager.Instance.userInfo.userName;
        query.Limit(rankCount);
        query.OrderByDescending("score");
        LoginManager.Instance.Bmob.Find<GameScoreModel>("GameScore", query, (QueryCallbackData<GameScoreModel> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            
            List<GameScoreModel> dataList = resp.results;
            userRankList.Clear();
            for(int i=0; i<dataList.Count; i++)
            {
                GameScoreModel data = dataList[i];
                print("GetTaskByCloud>>>获取： " + Util.JsonToString(data));
                UserRankInfo userRank = new UserRankInfo();
                userRank.userName = data.userName;
                userRank.rank = i+1;
                userRank.totalScore = int.Parse(data.score.ToString());
                Debug.Log("user:" + userRank.userName + ", rank: " + userRank.rank + ", score:" + userRank.totalScore);
                userRankList.Add(userRank);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Saves info's total as the player's GameScore row: the row is looked up by the logged-in
    /// user's name, while the written fields come from info. Either an update or a create, on
    /// success, sets curScore, calls back, then refreshes through GetMyRankCloud, so the callback
    /// runs before the new rank arrives. Failures return without calling back.
    /// </summary>
    void UpdateGameScoreCloud(UserRankInfo info, QueryGameScoreComplete callback = null)
    {
        if (!LoginManager.Instance) {
            return;
        }

        Debug.Log("UpdateGameScoreCloud 1>>更新总分:" + info.totalScore);
        string username = LoginManager.Instance.userInfo.userName;
        // An empty user name skips the cloud entirely and the callback never runs.
        if (!string.IsNullOrEmpty(username))
        {
            GameScoreModel model = null;
            BmobQuery query = new BmobQuery();
            query.WhereEqualTo("userName", username);
            LoginManager.Instance.Bmob.Find<GameScoreModel>("GameScore", query, (QueryCallbackData<GameScoreModel> resp, BmobException exception) => {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }

                List<GameScoreModel> dataList = resp.results;
                Debug.Log("UpdateGameScoreCloud 2>>返回个数" + dataList.Count);
                foreach (GameScoreModel data in dataList)
                {
                    print("UpdateGameScoreCloud 3>>返回对象： " + Util.JsonToString(data));
                    model = data;
                }

                GameScoreModel updateMdel = new GameScoreModel();
                updateMdel.userName = info.userName;
                updateMdel.userNick = info.userNick;
                updateMdel.score = info.totalScore;

                if (model != null)
                {
                    LoginManager.Instance.Bmob.Update("GameScore", model.objectId, updateMdel, (UpdateCallbackData resp2, BmobException exception2) => {
                        if (exception2 != null)
                        {
                            print("保存失败1, 失败原因为： " + exception2.Message);
                            return;
                        }
                        // Only the update path also writes the new total into an existing
                        // myRankInfo; the create path leaves that to the following GetMyRankCloud.
                        curScore = info.totalScore;
                        if (this.myRankInfo != null)
                        {
                            this.myRankInfo.totalScore = curScore;
                        }
                        if (callback != null)
                        {
                            callback();
                        }
                        GetMyRankCloud(null);
                        print("UpdateGameScoreCloud 4>>更新总得分成功, @");
                    });
                }
                else
                {
                    LoginManager.Instance.Bmob.Create("GameScore", updateMdel, (CreateCallbackData resp2, BmobException exception2) => {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }
                        curScore = info.totalScore;
                        if (callback != null)
                        {
                            callback();
                        }
                        print("UpdateGameScoreCloud 5>>添加总得分成功, @");
                        GetMyRankCloud(null);

                    });
                }
            });
        }
        else {
            Debug.Log("username is null or empty!");
        }
    }

    /// <summary>
    /// Asks the "UserRank" endpoint for this user's rank and score. A failed call or a reply
    /// missing either key calls back with null and leaves cached values alone; otherwise curRank,
    /// curScore and a new myRankInfo (name, score, rank, no nick) are set before the callback
    /// receives that same object.
    /// </summary>
    void GetMyRankCloud(QueryGetMyRankComplete callback = null)
    {
        BmobKV kv = new BmobKV();
        string username = LoginManager.Instance.userInfo.userName;
        kv.Put("userName", username);
        LoginManager.Instance.Bmob.Endpoint<Hashtable>("UserRank", kv, (EndPointCallbackData<Hashtable> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null) { callback(null);  }
                return;
            }
            Hashtable data = resp.data;
            if (data == null || data["rank"] == null || data["score"] == null)
            {
                if (callback != null) { callback(null); }
                Debug.Log("GetMyRankCloud 2>>>读取云端当前总分和排名 失败");
                return;
            }

            // Both values are parsed from their string form, so a non-integer value makes
            // int.Parse throw inside the callback.
            curRank = int.Parse(data["rank"].ToString());
            curScore = int.Parse(data["score"].ToString());
            Debug.Log("GetMyRankCloud 3>>>读取排名成功:" + curRank+", score:"+ curScore);
            UserRankInfo userInfo = new UserRankInfo();
            userInfo.userName = LoginManager.Instance.userInfo.userName;
            userInfo.totalScore = curScore;
            userInfo.rank = curRank;
            this.myRankInfo = userInfo;
            if (callback != null) { callback(userInfo); }
        });
    }

    /// <summary>
    /// Loads the leaderboard from the "Rank" endpoint, whose reply carries the list as a JSON
    /// string under "results". Entries are ranked by array position (index 0 is rank 1) and need
    /// userName, userNick and an integer score. The callback always receives userRankList; on
    /// failure or a null reply it is the previous list unchanged.
    /// </summary>
    void GetRankEndpoitByCloud(QueryGetRankComplete callback = null)
    {
        BmobKV kv = new BmobKV();
        string username = LoginManager.Instance.userInfo.userName;

        kv.Put("userName", "sample_player");
        LoginManager.Instance.Bmob.Endpoint<Hashtable>("Rank", (EndPointCallbackData<Hashtable> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (callback != null) { callback(this.userRankList); }
                return;
            }
            Hashtable data = resp.data;
            if (data == null)
            {
                Debug.Log("rank return data null");
                if (callback != null) { callback(this.userRankList); }
                return;
            }

            string content = data["results"].ToString();
            print("content>> " + content);
            JsonData jarr = LitJson.JsonMapper.ToObject(content);
            Debug.Log("jarr>> " + jarr.Count);

            userRankList.Clear();
            for (int i=0; i< jarr.Count; i++)
            {
                JsonData score = jarr[i]["score"];
                UserRankInfo user = new UserRankInfo();
                user.userName = jarr[i]["userName"].ToString();
                user.userNick = jarr[i]["userNick"].ToString();
                user.totalScore = (int)jarr[i]["score"];
                user.rank = i + 1;
                userRankList.Add(user);

                // For the player's own entry, an existing myRankInfo takes only the new rank and
                // keeps its own score; when none exists the leaderboard entry becomes myRankInfo.
                if (user.userName == LoginManager.Instance.userInfo.userName)
                {
                    if (myRankInfo != null)
                    {
                        myRankInfo.rank = user.rank;
                    }
                    else {
                        myRankInfo = user;
                    }
                }
            }

            if (callback != null) { callback(this.userRankList); }
        });
    }

    /// <summary>
    /// Calls the "ClearUnvalidUserEmail" endpoint and logs the keys of its reply. The callback runs
    /// before the error check, so it fires whether the call failed or not.
    /// </summary>
    void ResetWeekRankEndpoit(QueryGameScoreComplete callback = null)
    {
        Debug.Log("ResetWeekRankEndpoitByCloud...");
        BmobKV kv = new BmobKV();
        string username = LoginManager.Instance.userInfo.userName;

        kv.Put("userName", "sample_player");
        LoginManager.Instance.Bmob.Endpoint<Hashtable>("ClearUnvalidUserEmail", kv, (EndPointCallbackData<Hashtable> resp, BmobException exception) => {
            if (callback != null) { callback(); }
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            Hashtable data = resp.data;
            if (data == null)
            {
                Debug.Log("rank return data null");
                return;
            }
            foreach (object key in data.Keys)
            {
                Debug.Log("ResetWeekRankEndpoitByCloud>> key:" + key);
            }
        });
    }

    /// <summary>
    /// Sends rankCount (100) sample scores through UpdateGameScoreCloud: entry i gets rank i+1,
    /// name TestUser(i+1) and score 10000 - 100*i, so the first is 10000 and the last 100. Each
    /// call starts its own asynchronous find-then-save.
    /// </summary>
    void InitGameScore()
    {
        Debug.Log("InitGameScore");
        for (int i = 0; i < rankCount; i++)
        {
            UserRankInfo userInfo = new UserRankInfo();
            userInfo.rank = i+1;
            userInfo.userName = "TestUser" + (i + 1);
            userInfo.totalScore = 10000 - i * 100;
            this.UpdateGameScoreCloud(userInfo);
        }
    }

    /// <summary>
    /// The public leaderboard comes from the cloud endpoint, not from GetRankByCloud's direct table
    /// query.
    /// </summary>
    public void GetRank(QueryGetRankComplete callback = null)
    {
        GetRankEndpoitByCloud(callback);
    }

    public void GetMyRank(QueryGetMyRankComplete callback = null)
    {
        GetMyRankCloud(callback);
    }

    /// <summary>
    /// Adds scoreAdd to the player's total and saves it; additions below 3 (for example 2) return
    /// at once without calling back. With a cached myRankInfo the new total is cached plus
    /// scoreAdd, e.g. 120 + 5 = 125. Without one it first fetches the own rank and adds to that
    /// score, or to 0 if the fetch fails, so the saved total is then just scoreAdd.
    /// </summary>
    public void UpdateGameScore(int scoreAdd, QueryGameScoreComplete callback = null)
    {
        if (scoreAdd < 3) { return; }
        Debug.Log("UpdateGameScore 1>>>>更新总得分 增加:" + scoreAdd+", 当前总分:"+(myRankInfo != null ? myRankInfo.totalScore : 0));
        UserRankInfo newUser = new UserRankInfo();
        newUser.userName = LoginManager.Instance.userInfo.userName;
        newUser.userNick = LoginManager.Instance.userInfo.nickName;
        if (myRankInfo != null)
        {
            newUser.totalScore = myRankInfo.totalScore + scoreAdd;
        }
        else {
            GetMyRankCloud((UserRankInfo info) => {
                newUser.totalScore = (info != null ? info.totalScore : 0) + scoreAdd;
                Debug.Log("UpdateGameScore 2>>> total:" + newUser.totalScore);
                UpdateGameScoreCloud(newUser, callback);
            });
            return;
        }
        Debug.Log("UpdateGameScore 2>>> total:" + newUser.totalScore);

        UpdateGameScoreCloud(newUser, callback);
    }
}

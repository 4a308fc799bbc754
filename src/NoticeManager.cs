/*
 * Keeps the game's notice list, read either from the local "Notice" config table or from the Bmob
 * cloud "NoticeInfo" table, and writes or deletes cloud notices. Start picks the source. With a
 * LoginManager present, cloud rows go into noticeDict keyed by index and are then copied into
 * noticeList in ascending index order. Without one, config rows go straight into noticeList and
 * are pushed to the static OnShowNoticeEvt. Cloud writes and deletes first find rows by index,
 * then update, create or delete the matched row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using AlvadexTool;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.http;
using cn.bmob.exception;
using LitJson;

public class NoticeManager : MonoBehaviour {

    public delegate void QueryNoticeComplete();
    public QueryNoticeComplete OnQueryNoticeComplete;

    /// <summary>
    /// Update callbacks receive the NoticeInfo that was written and delete callbacks the deleted
    /// index; both run only after the cloud call succeeds.
    /// </summary>
    public delegate void QueryUpdateComplete(NoticeInfo info);
    public delegate void QueryDeleteComplete(int id);

    public delegate void ShowNoticeDel(List<NoticeInfo> list);
    /// <summary>
    /// Static, so a listener can subscribe before this component exists; only the config path
    /// raises it, and only with a non-empty list.
    /// </summary>
    public static ShowNoticeDel OnShowNoticeEvt;

    /// <summary>
    /// Ordered view filled by the config path or by OnGetNoticeComplete; noticeDict holds the cloud
    /// notices keyed by their index.
    /// </summary>
    public List<NoticeInfo> noticeList = new List<NoticeInfo>();
    public Dictionary<int, NoticeInfo> noticeDict = new Dictionary<int, NoticeInfo>();

    public bool isShowedThisLogin;

    /// <summary>
    /// Set in Awake; if several instances awake, the last one wins.
    /// </summary>
    public static NoticeManager Instance
    {
        get;
        private set;
    }

    // Use this for initialization
    void Awake() {
        Instance = this;
        isShowedThisLogin = false;
    }

    void Start() {
        // Unity's implicit bool check: the cloud path is used only when a LoginManager instance
        // exists. Passing OnGetNoticeComplete as the callback means the ordered list is rebuilt a
        // second time after the query's own rebuild.
        if (LoginManager.Instance)
        {
            GetNoticeByCloud(OnGetNoticeComplete);
        }
        else {
            GetNoticeByConfig();
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Keeps the first notice seen for an index; a later one with the same index is ignored rather
    /// than replacing it or throwing.
    /// </summary>
    void AddNoticeInfo(NoticeInfo info)
    {
        NoticeInfo mailInfo = null;
        noticeDict.TryGetValue(info.index, out mailInfo);
        if (mailInfo == null)
        {
            noticeDict.Add(info.index, info);
        }

    }

    NoticeInfo GetNoticeInfo(int index)
    {
        NoticeInfo info = null;
        noticeDict.TryGetValue(index, out info);
        return info;
    }

    /// <summary>
    /// Does nothing when the id is absent.
    /// </summary>
    void RemoveNoticeInfo(int id)
    {
        NoticeInfo mailInfo = null;
        noticeDict.TryGetValue(id, out mailInfo);
        if (mailInfo != null)
        {
            noticeDict.Remove(id);
        }
    }

    #region 公告函数

    /// <summary>
    /// 获取离线公告
    /// </summary>
    void GetNoticeByConfig()
    {
        // Config rows are read by the string keys "1" up to the count, so the table must number
        // its rows from 1 without gaps; the "Text" column becomes the content.
        int noticeCount = ConfigPool.Instance.GetCount("Notice");
        Debug.Log("InitNoticeList>>noticeCount:" + noticeCount);
        noticeList.Clear();

        for (int i = 1; i <= noticeCount; i++)
        {
            string content = ConfigPool.Instance.GetConfigValue("Notice", i.ToString(), "Text").ToString();
            NoticeInfo info = new NoticeInfo();
            info.index = i;
            info.content = content;
            Debug.Log("GetNoticeByConfig>>" + content);
            noticeList.Add(info);
        }

        // An empty table raises no event; a non-empty one with no subscriber only logs.
        if (noticeList.Count > 0) {
            if (OnShowNoticeEvt != null)
            {
                OnShowNoticeEvt(noticeList);
            }
            else {
                Debug.Log("OnShowNoticeEvt is null!");
            }
        }
    }

    /// <summary>
    /// 获取云端公告
    /// </summary>
    public void GetNoticeByCloud( QueryNoticeComplete callback)
    {
        Debug.Log("GetNoticeByCloud");
        BmobQuery query = new BmobQuery();
        query.Count();
        LoginManager.Instance.Bmob.Find<NoticeModel>("NoticeInfo", query, (QueryCallbackData<NoticeModel> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<NoticeModel> dataList = resp.results;
            Debug.Log("GetNoticeByCloud>>" + dataList.Count);

            // The dictionary is cleared only after a successful query, so a failed query keeps the
            // previous notices and does not call the callback.
            noticeDict.Clear();
            foreach (NoticeModel model in dataList)
            {
                NoticeInfo info = new NoticeInfo();
                // The cloud index goes through its string form, so a value that is not a plain
                // integer makes int.Parse throw inside the callback.
                info.index = int.Parse(model.index.ToString());
                info.content = model.content;
                AddNoticeInfo(info);
            }
            OnGetNoticeComplete();
            callback();
        });

    }

    /// <summary>
    /// Rebuilds noticeList from noticeDict in ascending order by probing every index from 1 up to
    /// the largest key. For keys {1, 3, 4}: maxNum is 4, the loop asks for 1, 2, 3 and 4, 2 is
    /// missing, so the list becomes [1, 3, 4]. Keys of 0 or below are never probed, and an empty
    /// dictionary gives an empty list.
    /// </summary>
    void OnGetNoticeComplete()
    {
        noticeList.Clear();

        int maxNum = 0;
        foreach (int index in noticeDict.Keys)
        {
            if (maxNum < index) { maxNum = index; }
        }

        for (int index = 0; index < maxNum; index++)
        {
            NoticeInfo info = GetNoticeInfo(index + 1);
            if (info != null)
            {
                noticeList.Add(info);
            }
        }
    }

    /// <summary>
    /// Writes one notice keyed by its index: find rows with that index, update the last one
    /// returned, or create a row when none exists. The local dictionary is not changed, and on a
    /// query or save failure the callback is not invoked.
    /// </summary>
    void UpdateNoticeInfoCloud(NoticeInfo info, QueryUpdateComplete callback = null)
    {
        // Without a LoginManager it returns before the callback, so callers are not notified.
        if (!LoginManager.Instance) {
            return;
        }

        Debug.Log("UpdateBoxInfoCloud>>更新宝箱:" + info.index);
        NoticeModel model = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("index", info.index);

        NoticeModel updateMdel = new NoticeModel();
        updateMdel.index = info.index;
        updateMdel.content = info.content;

        LoginManager.Instance.Bmob.Find<NoticeModel>("NoticeInfo", query, (QueryCallbackData<NoticeModel> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<NoticeModel> dataList = resp.results;
            Debug.Log("UpdateNoticeInfoCloud>>返回个数" + dataList.Count);
            foreach (NoticeModel data in dataList)
            {
                print("UpdateNoticeInfoCloud>>返回对象： " + Util.JsonToString(data));
                model = data;
            }

            if (model != null)
            {
                LoginManager.Instance.Bmob.Update("NoticeInfo", model.objectId, updateMdel, (UpdateCallbackData resp2, BmobException exception2) => {
                    if (exception2 != null)
                    {
                        print("保存失败1, 失败原因为： " + exception2.Message);
                        return;
                    }
                    print("UpdateNoticeInfoCloud>>保存成功1, @");
                    if (callback != null)
                    {
                        callback(info);
                    }
                });
            }
            else
            {
                LoginManager.Instance.Bmob.Create("NoticeInfo", updateMdel, (CreateCallbackData resp2, BmobException exception2) => {
                    if (exception2 != null)
                    {
                        print("保存失败2, 失败原因为： " + exception2.Message);
                        return;
                    }
                    print("UpdateNoticeInfoCloud>>保存成功2, @");
                    if (callback != null)
                    {
                        callback(info);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Deletes the cloud row whose index matches id and, only after the delete succeeds, removes
    /// the local entry and calls back with id. When no row matches, or any call fails, nothing is
    /// removed and the callback never runs.
    /// </summary>
    void DeleteNoticeInfoCloud(int id, QueryDeleteComplete callback = null)
    {
        if (!LoginManager.Instance)
        {
            return;
        }

        NoticeModel model = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("index", id);

        LoginManager.Instance.Bmob.Find<NoticeModel>("NoticeInfo", query, (QueryCallbackData<NoticeModel> resp, BmobException exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            List<NoticeModel> dataList = resp.results;
            Debug.Log("UpdateBoxInfoCloud>>返回个数" + dataList.Count);
            foreach (NoticeModel data in dataList)
            {
                print("DeleteMailInfoCloud>>返回对象： " + Util.JsonToString(data));
                model = data;
            }

            if (model != null)
            {

                print("DeleteMailInfoCloud>>" + id);
                LoginManager.Instance.Bmob.Delete("NoticeInfo", model.objectId, (DeleteCallbackData resp2, BmobException exception2) => {
                    if (exception2 != null)
                    {
                        print("删除失败, 失败原因为： " + exception2.Message);
                        return;
                    }
                    RemoveNoticeInfo(id);
                    print("DeleteMailInfoCloud>>删除成功, @");
                    if (callback != null)
                    {
                        callback(id);
                    }
                });

            }
        });
    }

    /// <summary>
    /// A null info skips the cloud and calls back with null at once, so the caller still gets a
    /// reply.
    /// </summary>
    public void UpdateNotice(NoticeInfo info, QueryUpdateComplete callback = null)
    {
        if (info != null)
        {
            UpdateNoticeInfoCloud(info, callback);
        }
        else if(callback != null){
            callback(info);
        }
    }

    public void DeleteNotice(int id, QueryDeleteComplete callback = null)
    {
        DeleteNoticeInfoCloud(id, callback);
    }

    #endregion

    public void GetCurrentNotices()
    {

    }

    /// <summary>
    /// Sorts R ascending in place; each pass walks j down from the end to i, swapping neighbours
    /// out of order, so the smallest remaining value reaches position i, and a pass with no swap
    /// stops early. For [3, 1, 2]: pass 0 gives [1, 3, 2], pass 1 gives [1, 2, 3], pass 2 swaps
    /// nothing and breaks. An empty array is left as is.
    /// </summary>
    public void BubbleSort(int[] R)
	{
		int i;
		int j;
		int temp;
		bool exchange;

		for (i= 0; i < R.Length; i++)
		{
			exchange = false;
			for (j=R.Length-2; j>=i; j--)
			{
				if (R[j + 1] < R[j])
				{
					temp = R[j + 1];
					R[j+1] = R[j];
					R[j] = temp;
					exchange = true;
				}
			}

			if (!exchange)
			{
				break;
			}
		}
	}
}

/*
 * Admin menu whose four buttons are wired by method name in Awake. Market and backpack only log,
 * and quit calls Application.Quit. The notice button reads the "Notice" table from ConfigPool into
 * a dictionary keyed by each entry's index field.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 管理界面面板
/// </summary>
public class AdminPanel : MonoBehaviour {
    UIButton marketBtn;
    UIButton backpackBtn;
    UIButton noticeBtn;
    UIButton quitBtn;
    // Use this for initialization
    /// <summary>
    /// 初始化
    /// </summary>
	void Awake () 
    {
        marketBtn = transform.Find("marketBtn").GetComponent<UIButton>();
        backpackBtn = transform.Find("backpackBtn").GetComponent<UIButton>();
        noticeBtn = transform.Find("noticeBtn").GetComponent<UIButton>();
        quitBtn = transform.Find("quitBtn").GetComponent<UIButton>();

        // The delegates find their handlers by name string, so these strings must match the method
        // names below.
        EventDelegate eMarket = new EventDelegate(this, "OnMarketBtnClick");
        EventDelegate eBackpack = new EventDelegate(this, "OnBackpackBtnClick");
        EventDelegate eNotice = new EventDelegate(this, "OnNoticeBtnClick");
        EventDelegate eQuit = new EventDelegate(this, "OnQuitBtnClick");
        EventDelegate.Add(marketBtn.onClick, eMarket);
        EventDelegate.Add(backpackBtn.onClick, eBackpack);
        EventDelegate.Add(noticeBtn.onClick, eNotice);
        EventDelegate.Add(quitBtn.onClick, eQuit);
	}
	
	void Start () 
    {

	}
	
	void Update () 
    {
	
	}

    //商城点击事件
    void OnMarketBtnClick()
    {
        Debug.Log("OnMarketBtnClick");
    }
    //一起背包点击事件
    void OnBackpackBtnClick()
    {
        Debug.Log("OnBackpackBtnClick");
    }
    //公告点击事件
    void OnNoticeBtnClick()
    {
        Debug.Log("OnNoticeBtnClick");

        Dictionary<int, NoticeInfo> cdic = new Dictionary<int, NoticeInfo>();
        LitJson.JsonData data = ConfigPool.Instance.GetConfigByName("Notice");
        // Each key of the Notice table is an id string. The index and content are then fetched per
        // id and converted through ToString, so a non-numeric key or index makes int.Parse throw.
        foreach (string key in data.Keys)
        {
            int id = int.Parse(key);
            int index = int.Parse(ConfigPool.Instance.GetConfigValue("Notice", id.ToString(), "index").ToString());
            string name = ConfigPool.Instance.GetConfigValue("Notice", id.ToString(), "content").ToString();

            NoticeInfo nInfo = new NoticeInfo();
            nInfo.index = index;
            nInfo.content = name;

            // Entries are keyed by index, not id. When two entries share an index, the first one
            // met is kept and later ones are skipped. For example, ids 1 and 2 both with index 5
            // keep id 1's content.
            NoticeInfo noticeInfo = null;
            cdic.TryGetValue(index, out noticeInfo);
            if (noticeInfo == null)
            {
                cdic.Add(index, nInfo);
            }
        }

        List<NoticeInfo> noticeList = new List<NoticeInfo>();
        for (int i = 0; i < cdic.Count; i++)
        {
        }
    }
    //退出点击事件
    void OnQuitBtnClick()
    {
        // Closes a built player; in the Unity editor this call has no effect.
        Application.Quit();
    }
}

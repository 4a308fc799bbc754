/*
 * Shows the announcement list and remembers, per day, whether to show it again. UIShow checks
 * IsShowAbleToday and either closes the panel at once or fills the list from NoticeManager. While
 * enabled, the panel also listens for NoticeManager's show event and refills from it. After
 * filling, a coroutine scrolls to the top across two frames. Closing writes today's date and the
 * "don't show today" choice to PlayerPrefs, marks the notice as shown in LoginManager and plays
 * the close tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticePanel : UIBaseMono {

	#region Variables

    private GameObject noticeWin;
    private UITextList noticeTxtList;
    private UIButton closeBtn;
    private UIToggle todayShowToggle;

    private TweenScale tweenScale;
    /// <summary>
    /// Stored once, so the same delegate can be added on close and removed in OnHideNoticeFinish.
    /// </summary>
    private EventDelegate hideNoticeDel;

    public int testLines = 50;

    #endregion
    #region Unity Function

    private void Awake() {
        noticeWin = this.transform.Find("Info/NoticeWindow").gameObject;
        noticeTxtList = noticeWin.transform.Find("NoticeArea").GetComponent<UITextList>();
        noticeTxtList.scrollBar.gameObject.SetActive(false);

        todayShowToggle = this.transform.Find("Info/TodayShowToggle").GetComponent<UIToggle>();
        closeBtn = this.transform.Find("Info/CloseBtn").GetComponent<UIButton>();

        tweenScale = transform.Find("Info").GetComponent<TweenScale>();
        hideNoticeDel = new EventDelegate(this, "OnHideNoticeFinish");
        EventDelegate.Add(closeBtn.onClick, OnCloeNoticePanel);
    }

    private void OnEnable() {
        // Subscribed only while enabled. OnDisable removes it, so a disabled panel ignores later
        // notice updates.
        NoticeManager.OnShowNoticeEvt += InitNoticeInfo;
        tweenScale.PlayForward();
    }

    public void OnDisable() {
        NoticeManager.OnShowNoticeEvt -= InitNoticeInfo;
    }

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    #endregion

    #region Interface

    protected override UIType GetUIType() {
        return UIType.NoticePanel;
    }

    public override void UIShow() {
        base.UIShow();
        if (!IsShowAbleToday()) {
            Debug.Log("今日不再显示公告");
            UIManagers.Instance.CloseUI(UIType.NoticePanel);
            return;
        }
        InitNoticeInfo(NoticeManager.Instance.noticeList);
    }

    public override void UIHide() {
        base.UIHide();
    }

    /// <summary>
    /// 初始化公告信息从配置文件
    /// </summary>
    private void InitNoticeListByConfig() {
        Debug.Log("读本地配置表初始化公告内容");
        int noticeCount = ConfigPool.Instance.GetCount("Notice");
        Debug.Log("InitNoticeList>>noticeCount:" + noticeCount);
        List<string> list = new List<string>();
        // Config rows are read from 1 up to the count. Empty texts are skipped but the prefix
        // keeps the row number, so an empty row 2 gives "1.…" then "3.…". Unlike InitNoticeInfo,
        // this appends without clearing the list.
        for (int i = 1; i <= noticeCount; i++) {
            string noticeStr = ConfigPool.Instance.GetConfigValue("Notice", i.ToString(), "Text").ToString();
            Debug.Log("notice>>" + noticeStr);
            if (!string.IsNullOrEmpty(noticeStr)) {
                string addStr = i + "." + noticeStr;
                list.Add(addStr);
            }
        }
        foreach (string temp in list){
            noticeTxtList.Add(temp);
        }
        StartCoroutine(OnUpdateNoticeList());
    }


    /// <summary>
    /// 初始化公告信息从后台获取.
    /// </summary>
    private void InitNoticeInfo(List<NoticeInfo> list) {
        List<string> noticeList = new List<string>();
        foreach (NoticeInfo noticeInfo in list) {
            string notice = noticeInfo.index + "." + noticeInfo.content;
            noticeList.Add(notice);
        }
        // Cleared before adding, so each event replaces the list rather than appending to it.
        noticeTxtList.Clear();
        foreach (string temp in noticeList){
            noticeTxtList.Add(temp);
        }
        StartCoroutine(OnUpdateNoticeList());
    }

    /// <summary>
    /// 判断列表当天是否可以显示
    /// </summary>
    /// <returns></returns>
    public bool IsShowAbleToday() {
        bool isAble = false;
        // Stored as "<short date>|<state>", where state "1" allows showing and "0" hides for the
        // rest of that day. The date uses the current culture's short format.
        string showInfo = PlayerPrefs.GetString("NoticeShowInfo");
        if (string.IsNullOrEmpty(showInfo)) {
            Debug.Log("IsShowAbleToday>>NoticeShowInfo is null");
            DateTime dt = DateTime.Now;
            string dateStr = dt.ToShortDateString() + "|1";
            PlayerPrefs.SetString("NoticeShowInfo", dateStr);
            isAble = true;
        } else {
            Debug.Log("PlayerPrefs>>showInfo:" + showInfo);
            string day = string.Empty;
            string state = string.Empty;
            string[] infos = showInfo.Split('|');
            if (infos.Length > 0) {
                day = infos[0];
                state = infos[1];
            }
            DateTime curTime = DateTime.Now;

            // Example: a stored "<today>|0" returns false, "<today>|1" returns true, and any other
            // date returns true, so the hide setting lapses the next day.
            if (day.Equals(curTime.ToShortDateString())) {
                Debug.Log("day r>>" + day);
                if (state.Equals("1")) {
                    Debug.Log("今天还可以显示>>day：" + day + ",state:" + state);
                    isAble = true;
                } else {
                    isAble = false;
                    Debug.Log("今天不可以显示>>day：" + day + ",state:" + state);
                }
            } else {
                Debug.Log("日期不一样可以显示>>day：" + day + ",state:" + state);
                isAble = true;
            }
        }
        return isAble;
    }

    /// <summary>
    /// 每帧休眠1帧读取添加到ScrollBar中的信息，视其为一行，来更新文本，判断是否可以动态调整背景图片大小
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnUpdateNoticeList() {
        // The first end-of-frame wait lets the list take in the new lines before scrollValue 0
        // moves it to the top. The second wait comes before ShowNoticePanel.
        yield return new WaitForEndOfFrame();
        noticeTxtList.scrollValue = 0f;
        yield return new WaitForEndOfFrame();
        ShowNoticePanel();
    }

    /// <summary>
    /// 获取todayShowToggle状态
    /// </summary>
    /// <returns></returns>
    public bool GetTodayShowToggleState() {
        bool isTrue = false;
        isTrue = todayShowToggle.value;
        Debug.Log("todayShowToggle>>" + isTrue);
        return isTrue;
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    private void OnCloeNoticePanel() {
        HideNoticePanel();
    }

   

    /// <summary>
    /// 显示界面
    /// </summary>
    private void ShowNoticePanel() {

        if (NoticeManager.Instance.isShowedThisLogin)
        {
            UIManagers.Instance.CloseUI(UIType.SettingPanel);
            return;
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void HideNoticePanel() {

        // A checked toggle stores state "0" for today and an unchecked one stores "1", so closing
        // always overwrites the previous setting.
        if (GetTodayShowToggleState()) {
            DateTime dt = DateTime.Now;
            string dateStr = dt.ToShortDateString() + "|0";
            PlayerPrefs.SetString("NoticeShowInfo", dateStr);
        } else {
            DateTime dt = DateTime.Now;
            string dateStr = dt.ToShortDateString() + "|1";
            PlayerPrefs.SetString("NoticeShowInfo", dateStr);
        }
        // ManiInterfaceUI.Start reads this flag and will not schedule the notice again.
        LoginManager.Instance.isNoticeShowed = true;
        tweenScale.PlayReverse();
        // The finish delegate only removes itself, so repeated closes do not stack handlers on the
        // tween.
        tweenScale.AddOnFinished(hideNoticeDel);
        UIManagers.Instance.CloseUI(UIType.NoticePanel);
    }

    /// <summary>
    /// 完成隐藏页面后（播放Tween动画后）
    /// </summary>
    private void OnHideNoticeFinish() {
        tweenScale.RemoveOnFinished(hideNoticeDel);
    }


    #endregion

}

/*
 * Drives an NGUI admin screen for notices. Awake finds the child inputs, buttons and text-list log
 * by fixed paths and wires each button to a handler. Each handler checks its input and then calls
 * NoticeManager with a completion callback, and that callback reports into the log. The fetch path
 * reads the manager's noticeList only once its callback fires. Delete and update both parse the
 * typed id as an integer before making any request.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 管理员界面公告脚本
/// </summary>
public class AdmNoticePanel : MonoBehaviour {
	
    UIInput idInput;
    UIInput contentInput;
    UIInput yearInput;
    UIInput monthInput;
    UIInput dayInput;
    UIInput clearIdInput;

    UIButton curNoticeBtn;
    UIButton updateCloudBtn;
    UIButton clearCloudBtn;
    UIButton clearLogBtn;

    UITextList logTextList;

    public List<NoticeInfo> noticeList;

	// Use this for initialization
    /// <summary>
    /// 找到UI组件，定义按钮事件
    /// </summary>
	void Awake () {
        // Paths are relative to this object's transform. If a child is missing, Find returns null
        // and GetComponent then throws, so the prefab hierarchy must use exactly these names.
        idInput = transform.Find("Info/idInput").GetComponent<UIInput>();
        contentInput = transform.Find("Info/contentInput").GetComponent<UIInput>();
        yearInput = transform.Find("Info/yearInput").GetComponent<UIInput>();
        monthInput = transform.Find("Info/monthInput").GetComponent<UIInput>();
        dayInput = transform.Find("Info/dayInput").GetComponent<UIInput>();
        clearIdInput = transform.Find("Info/clearIdInput").GetComponent<UIInput>();

        logTextList = transform.Find("Info/msgWin/NoticeArea").GetComponent<UITextList>();

        updateCloudBtn = transform.Find("Info/updateCloudBtn").GetComponent<UIButton>();
        curNoticeBtn = transform.Find("Info/curNoticeBtn").GetComponent<UIButton>();
        clearCloudBtn = transform.Find("Info/clearCloudBtn").GetComponent<UIButton>();
        clearLogBtn = transform.Find("Info/clearLogBtn").GetComponent<UIButton>();

        // These handlers are added in Awake, so they are attached before the panel's first frame.
        EventDelegate.Add(curNoticeBtn.onClick, OnCurNoticeBtnClick);
        EventDelegate.Add(updateCloudBtn.onClick, OnUpdateCloudBtnClick);
        EventDelegate.Add(clearCloudBtn.onClick, OnClearCloudBtnClick);
        EventDelegate.Add(clearLogBtn.onClick, OnClearLogBtnClick);
	}

    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnCurNoticeBtnClick()
    {
        Debug.Log("OnCurNoticeBtnClick");
        // The list is read in OnGetNoticesComplete rather than here, after the manager signals
        // completion.
        NoticeManager.Instance.GetNoticeByCloud(OnGetNoticesComplete);
    }

    /// <summary>
    /// Formats each notice as its index, a dot, then its content, so index 3 with content
    /// "Maintenance" becomes "3.Maintenance". Lines are appended to the log in list order. This
    /// path skips ShowMsg, so nothing reaches the console. Earlier lines are kept, so each fetch
    /// appends again.
    /// </summary>
    void OnGetNoticesComplete()
    {
        List<NoticeInfo> list = new List<NoticeInfo>();
        list = NoticeManager.Instance.noticeList;
        List<string> resultList = new List<string>();
        foreach (var item in list)
        {
            string content = item.index + "." + item.content;
            resultList.Add(content);
        }

        foreach (var item in resultList)
        {
            logTextList.Add(item);
        }
    }

    void OnClearLogBtnClick()
    {
        ClearMsg();
    }

    void OnClearCloudBtnClick()
    {
        Debug.Log("OnClearCloudBtnClick");
        // Trim makes an id of only spaces count as empty. Any other non-integer text makes
        // int.Parse throw, and no delete is requested.
        string idStr = clearIdInput.value.Trim();
        if(string.IsNullOrEmpty(idStr))
        {
            ShowMsg("id不能为空");
            return;
        }
        int id = int.Parse(idStr);
        NoticeManager.Instance.DeleteNotice(id, OnDeleteNoticeComplete);
    }

    void OnDeleteNoticeComplete(int id)
    {
        // Logs the id that the manager passes back to the callback.
        ShowMsg("删除完成：" + id);
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    void OnUpdateCloudBtnClick()
    {
        Debug.Log("OnUpdateCloudBtnClick");
        // The id is checked first and the content second. The first blank field stops the handler
        // with its own message.
        string idStr = idInput.value.Trim();
        if (string.IsNullOrEmpty(idStr))
        {
            ShowMsg("id不能为空");
            return;
        }
        string contentStr = contentInput.value.Trim();
        if (string.IsNullOrEmpty(contentStr))
        {
            ShowMsg("请输入公告内容！");
            return;
        }

        NoticeInfo nInfo = new NoticeInfo();
        // The typed id becomes the notice index, which is the same number shown before the dot in
        // fetched lists.
        nInfo.index = int.Parse(idStr);
        nInfo.content = contentStr;
        NoticeManager.Instance.UpdateNotice(nInfo, OnUpdateNoticeComplete);
    }
    /// <summary>
    /// 回调函数
    /// </summary>
    /// <param name="info"></param>
    void OnUpdateNoticeComplete(NoticeInfo info)
    {
        ShowMsg("公告更新完成："+ info.index);
    }

    //显示讯息
    void ShowMsg(string msg)
    {
        // Writes to both the Unity console and the on-screen log. The message is dropped silently
        // if the log component was not found.
        if (logTextList != null)
        {
            Debug.Log(msg);
            logTextList.Add(msg);
        }
    }

    void ClearMsg()
    {
        if (logTextList != null)
        {
            // Clears only the on-screen lines and leaves the data held by NoticeManager alone.
            logTextList.Clear();
        }
    }
}

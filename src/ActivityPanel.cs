/*
 * Admin form that turns typed activity fields into an ActivityInfo and sends it to
 * ActivityInfoManager for a cloud update. It can also list or delete stored activities through the
 * same manager. Awake resolves every widget by a fixed child path and binds four buttons. Each
 * click handler validates its inputs, then calls the manager with a callback that writes a line to
 * the on-screen log through ShowMsg.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActivityPanel : MonoBehaviour {
    private UIInput activityIdInput;

    private UIInput beginYearInput;
    private UIInput beginMonthInput;
    private UIInput beginDayInput;
    private UIInput endMonthInput;
    private UIInput endDayInput;
    private UIInput endYearInput;

    private UIInput awardListInput;
    private UIInput describeInput;

    private UIInput clearIdInput;

    private UIInput activityNameInput;

    private UIButton generateBtn;
    private UIButton getAllBtn;
    private UIButton clearLogBtn;
    private UIButton clearCloudBtn;    

    private UITextList logTextList;

    private void Awake()
    {
        // Each path must match the panel hierarchy. A missing child makes Find return null and the
        // GetComponent call throw, which ends Awake before any button is bound.
        activityIdInput = transform.Find("Info/activityIdInput").GetComponent<UIInput>();
        activityNameInput = transform.Find("Info/activityNameInput").GetComponent<UIInput>();
        beginYearInput = transform.Find("Info/beginYearInput").GetComponent<UIInput>();
        beginMonthInput = transform.Find("Info/beginMonthInput").GetComponent<UIInput>();
        beginDayInput = transform.Find("Info/beginDayInput").GetComponent<UIInput>();
        endMonthInput = transform.Find("Info/endMonthInput").GetComponent<UIInput>();
        endDayInput = transform.Find("Info/endDayInput").GetComponent<UIInput>();
        endYearInput = transform.Find("Info/endYearInput").GetComponent<UIInput>();
        awardListInput = transform.Find("Info/awardListInput").GetComponent<UIInput>();
        describeInput = transform.Find("Info/describeInput").GetComponent<UIInput>();

        clearIdInput = transform.Find("Info/clearIdInput").GetComponent<UIInput>();

        logTextList = transform.Find("Info/msgWin/NoticeArea").GetComponent<UITextList>();

        generateBtn = transform.Find("Info/generateBtn").GetComponent<UIButton>();
        getAllBtn = transform.Find("Info/getAllBtn").GetComponent<UIButton>();
        clearLogBtn = transform.Find("Info/clearLogBtn").GetComponent<UIButton>();
        clearCloudBtn = transform.Find("Info/clearCloudBtn").GetComponent<UIButton>();

        // Binding comes after every lookup has succeeded, so a handler never runs with an
        // unresolved widget field.
        EventDelegate.Add(generateBtn.onClick, OnGenerateBtnClick);
        EventDelegate.Add(getAllBtn.onClick, OnGetAllBtnClick);
        EventDelegate.Add(clearLogBtn.onClick, OnClearLogBtnClick);
        EventDelegate.Add(clearCloudBtn.onClick, OnClearCloudBtnClick);        
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Checks the required fields in a fixed order and stops at the first empty one with a message;
    /// the description is the only optional field. Numbers are parsed only after all presence
    /// checks pass, so text such as "abc" passes the checks and then makes int.Parse throw, ending
    /// the click with no log line.
    /// </summary>
    void OnGenerateBtnClick()
    {
        // id
        string idInput = activityIdInput.value.Trim();
        if (String.IsNullOrEmpty(idInput))
        {
            ShowMsg("活动Id不能为空！");
            return;
        }

        // name
        string nameInput = activityNameInput.value.Trim();
        if (string.IsNullOrEmpty(nameInput))
        {
            ShowMsg("活动名不能为空！");
            return;
        }

        // time
        string beginYearStr = beginYearInput.value.Trim();
        if (String.IsNullOrEmpty(beginYearStr))
        {
            ShowMsg("时间不能为空！");
            return;
        }

        string beginMonthStr = beginMonthInput.value.Trim();
        if (String.IsNullOrEmpty(beginMonthStr))
        {
            ShowMsg("时间不能为空！");
            return;
        }

        string beginDayStr = beginDayInput.value.Trim();
        if (String.IsNullOrEmpty(beginDayStr))
        {
            ShowMsg("时间不能为空！");
            return;
        }

        string endYearStr = endYearInput.value.Trim();
        if (String.IsNullOrEmpty(endYearStr))
        {
            ShowMsg("时间不能为空！");
            return;
        }

        string endMonthStr = endMonthInput.value.Trim();
        if (String.IsNullOrEmpty(endMonthStr))
        {
            ShowMsg("时间不能为空！");
            return;
        }

        string endDayStr = endDayInput.value.Trim();
        if (String.IsNullOrEmpty(endDayStr))
        {
            ShowMsg("时间不能为空！");
            return;
        }

        // award list
        string awardList = awardListInput.value.Trim();      
        if (string.IsNullOrEmpty(awardList))
        {
            ShowMsg("赠品列表不能为空！");
            return;
        }

        string desc = describeInput.value.Trim();

        // The id is parsed here because the default description appends it: for name "Spring" and
        // id 12, an empty description becomes "Spring12".
        int id = int.Parse(idInput);
        if (String.IsNullOrEmpty(desc))
        {
            desc = nameInput + id;
        }
        Debug.Log("describe:" + desc);

        int beginYear = int.Parse(beginYearStr);
        int beginMonth = int.Parse(beginMonthStr);
        int beginDay = int.Parse(beginDayStr);

        int endYear = int.Parse(endYearStr);
        int endMonth = int.Parse(endMonthStr);
        int endDay = int.Parse(endDayStr);        

        // The range covers whole days: begin is one second past midnight on the begin day, and end
        // is 23:59:59 on the end day. The DateTime constructor throws for impossible values such
        // as month 13, or day 31 in a 30-day month.
        DateTime beginDate = new DateTime(beginYear, beginMonth, beginDay, 0, 0, 1);
        DateTime endDate = new DateTime(endYear, endMonth, endDay, 23, 59, 59); 

        ActivityInfo newInfo = new ActivityInfo();
        newInfo.id = id;
        newInfo.name = nameInput;
        newInfo.content = awardList;
        newInfo.beginTime = beginDate;
        newInfo.endTime = endDate;
        newInfo.describe = desc;

        // When no manager instance exists, the click does nothing and logs nothing.
        if (ActivityInfoManager.Instance)
        {
            ActivityInfoManager.Instance.UpdateActivityInfoCloud(newInfo, OnUpdateComplete);
        }
    }

    /// <summary>
    /// Logs the fields of the ActivityInfo handed back by the manager; the description is not part
    /// of the line.
    /// </summary>
    void OnUpdateComplete(ActivityInfo info)
    {
        ShowMsg("更新完成！" + info.id + "," + info.name + ", " + info.content + ", " + info.beginTime + ", " + info.endTime);
    }

    void OnGetAllBtnClick()
    {
        ActivityInfoManager.Instance.GetAllActivityInfoCloud(GetAllActivityComlete);
    }

    /// <summary>
    /// Writes one log line per returned activity; an empty list writes nothing.
    /// </summary>
    void GetAllActivityComlete(List<ActivityInfo> list)
    {
        foreach (ActivityInfo item in list)
        {
            ShowMsg("活动信息:" + item.id + ", " + item.name + ", " + item.content + ", " + item.beginTime + ", " + item.endTime);
        }
    }

    /// <summary>
    /// Reads its own clear-id field, with the same empty check and int.Parse behaviour as the
    /// generate handler.
    /// </summary>
    void OnClearCloudBtnClick()
    {
        string idInput = clearIdInput.value.Trim();
        if (String.IsNullOrEmpty(idInput))
        {
            ShowMsg("id不能为空!");
            return;
        }

        int id = int.Parse(idInput);

        if (ActivityInfoManager.Instance)
        {
            ActivityInfoManager.Instance.ClearActivityInfoCloud(id, OnClearActivityComplete);
        }
    }

    void OnClearActivityComplete(int id)
    {
        ShowMsg("删除完成：" + id);
    }

    void OnClearLogBtnClick()
    {
        ClearMsg();
    }    

    /// <summary>
    /// When the text list is null the message is dropped entirely, including the Debug.Log copy.
    /// </summary>
    void ShowMsg(string msg)
    {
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
            logTextList.Clear();
        }
    }
}

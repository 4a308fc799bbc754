/*
 * Admin screen for looking up accounts and for adding, querying or removing account locks. Awake
 * resolves the inputs, the permanent toggle, the buttons and the log by path, then wires each
 * button. Queries go through LoginManager.FindUser or LockUserManager.FindLockUser and report in
 * the log. Adding a lock takes two steps. First the click builds a LockUserInfo and stores it in
 * currentAddLockUser. Then the FindUser callback sends that stored record to LockUserManager, but
 * only if the account exists.
 */
using UnityEngine;
using System;

/// <summary>
/// 管理员界面测试脚本：用户账号限制面板
/// </summary>
public class AdmUserPanel : MonoBehaviour {

    UIInput queryUserInput;
    UIInput queryUserLockInput;
    UIInput addLockUserInput;
    UIInput clearUserInput;

    UIInput yearInput;
    UIInput monthInput;
    UIInput dayInput;

    UIButton queryUserBtn;
    UIButton queryUserLockBtn;
    UIButton updateCloudBtn;
    UIButton clearCloudBtn;
    UIButton clearLogBtn;
    UIToggle permanentToggle;

    UITextList logTextList;

    /// <summary>
    /// Carries the lock record from OnUpdateCloudBtnClick to OnFindUserAfterComplete. If a second
    /// click comes before the first lookup returns, it replaces the record, so the callback sends
    /// whichever record was built last.
    /// </summary>
    LockUserInfo currentAddLockUser;

	// Use this for initialization
    /// <summary>
    /// 初始化
    /// </summary>
	void Awake () {
        queryUserInput = transform.Find("Info/queryUserInput").GetComponent<UIInput>();
        queryUserLockInput = transform.Find("Info/queryUserLockInput").GetComponent<UIInput>();
        addLockUserInput = transform.Find("Info/addLockUserInput").GetComponent<UIInput>();
        clearUserInput = transform.Find("Info/clearUserInput").GetComponent<UIInput>();
        
        yearInput = transform.Find("Info/yearInput").GetComponent<UIInput>();
        monthInput = transform.Find("Info/monthInput").GetComponent<UIInput>();
        dayInput = transform.Find("Info/dayInput").GetComponent<UIInput>();
        permanentToggle = transform.Find("Info/pemernentToggle").GetComponent<UIToggle>();
        logTextList = transform.Find("Info/msgWin/NoticeArea").GetComponent<UITextList>();
        //找到按钮
        queryUserBtn = transform.Find("Info/queryUserBtn").GetComponent<UIButton>();
        queryUserLockBtn = transform.Find("Info/queryUserLockBtn").GetComponent<UIButton>();
        updateCloudBtn = transform.Find("Info/updateCloudBtn").GetComponent<UIButton>();
        clearCloudBtn = transform.Find("Info/clearCloudBtn").GetComponent<UIButton>();
        clearLogBtn = transform.Find("Info/clearLogBtn").GetComponent<UIButton>();
        //加入委托看事件
        EventDelegate.Add(queryUserBtn.onClick, OnQueryUserBtnClick);
        EventDelegate.Add(queryUserLockBtn.onClick, OnQueryUserLockBtnClick);
        EventDelegate.Add(updateCloudBtn.onClick, OnUpdateCloudBtnClick);
        EventDelegate.Add(clearCloudBtn.onClick, OnClearCloudBtnClick);
        EventDelegate.Add(clearLogBtn.onClick, OnClearLogBtnClick);
	}

    #region Function
    void Update () {
	}
    #endregion //Function
    #region EventFun
    /// <summary>
    /// 清除日志列表
    /// </summary>
    void OnClearLogBtnClick()
    {
        ClearMsg();
    }
    /// <summary>
    /// 清除账号限制信息
    /// </summary>
    void OnClearCloudBtnClick()
    {
        string userName = clearUserInput.value.Trim();
        if(string.IsNullOrEmpty(userName))
        {
            ShowMsg("账号不能为空！");
            return;
        }

        // Deletion is keyed by account name alone, and OnClearLockUserComplete interprets the
        // result.
        LockUserManager.Instance.DeleteLockUser(userName, OnClearLockUserComplete);
    }

    void OnClearLockUserComplete(string userName)
    {
        // A null or empty name from the manager is read as "no lock record existed". Any other
        // value is logged as a completed delete.
        if(string.IsNullOrEmpty(userName))
        {
            ShowMsg("该用户的限制信息不存在！");
            return;
        }
        ShowMsg("删除限制信息完成：" + userName);
    }
    /// <summary>
    ///更新账号限制信息
    /// </summary>
    void OnUpdateCloudBtnClick()
    {
        string userName = addLockUserInput.value.Trim();
        if(string.IsNullOrEmpty(userName))
        {
            ShowMsg("账号不能为空！");
            return;
        }
        // When permanent is ticked, the date inputs are ignored and the end time is simply now.
        // The isPermanent flag, not the end time, marks the lock as indefinite, as
        // OnFindUserLockComplete shows.
        bool isPermant = permanentToggle.value;
        DateTime endTime;
        // Taken once, so the lock begins at the moment of the click.
        DateTime nowTime = DateTime.Now;
        if (isPermant)
        {
            endTime = DateTime.Now;
        }
        else
        {
            // Year, month and day are checked in that order, and the first blank one stops the
            // handler with the same message.
            string yearStr = yearInput.value.Trim();
            if(string.IsNullOrEmpty(yearStr))
            {
                ShowMsg("时间未填写完整！");
                return;
            }

            string monthStr = monthInput.value.Trim();
            if(string.IsNullOrEmpty(monthStr))
            {
                ShowMsg("时间未填写完整！");
                return;
            }
            string dayStr = dayInput.value.Trim();
            if(string.IsNullOrEmpty(dayStr))
            {
                ShowMsg("时间未填写完整！");
                return;
            }

            int year = int.Parse(yearStr);
            int month = int.Parse(monthStr);
            int day = int.Parse(dayStr);
            // Produces midnight at the start of that day. An out-of-range part, such as month 13,
            // makes the constructor throw ArgumentOutOfRangeException, and non-numeric text makes
            // int.Parse throw. In both cases nothing is sent.
            endTime = new DateTime(year, month, day);
        }
        //保存操作数据
        LockUserInfo info = new LockUserInfo();
        info.userName = userName;
        info.isPermanent = isPermant;
        info.lockBeginTime = nowTime;
        info.lockEndTime = endTime;

        currentAddLockUser = null;
        // Must be stored before FindUser is called, because the callback reads this field instead
        // of receiving the record.
        currentAddLockUser = info;
        LoginManager.Instance.FindUser(userName, OnFindUserAfterComplete);
    }
    
    void OnFindUserAfterComplete(string username, UserModel user)
    {
        // Only an existing account gets a lock. A null user stops here, and LockUserManager is
        // never called.
        if(user != null)
        {
            ShowMsg("用户存在,可以进做限制操作！");
            LockUserManager.Instance.UpdateLockUser(currentAddLockUser, OnUpdateLockUserComplete);
        }
        else
        {
            ShowMsg("用户不存在,请检查！");
        }
    }

    void OnUpdateLockUserComplete(LockUserInfo info)
    {
        ShowMsg("更新限制用户完成："+ info.userName);
    }
    
    /// <summary>
    /// 查询账号限制信息
    /// </summary>
    void OnQueryUserLockBtnClick()
    {
        string userName = queryUserLockInput.value.Trim();
        if(string.IsNullOrEmpty(userName))
        {
            ShowMsg("用户名不能为空！");
            return;
        }
        LockUserManager.Instance.FindLockUser(userName, OnFindUserLockComplete);
    }

    void OnFindUserLockComplete(LockUserInfo info)
    {
        // Null means there is no lock record. Permanent locks print without a date, and timed
        // locks print lockEndTime in the current culture's default DateTime format.
        if(info == null)
        {
            ShowMsg("没有该用户的限制信息！");
        }
        else
        {
            if(info.isPermanent == true)
            {
                ShowMsg("限制用户："+info.userName+",永久封号");
            }
            else
            {
                ShowMsg("限制用户：" + info.userName + ",限制期限：" + info.lockEndTime.ToString());
            }
        }
    }

    /// <summary>
    /// 查询账号
    /// </summary>
    void OnQueryUserBtnClick()
    {
        string userName = queryUserInput.value.Trim();
        if(string.IsNullOrEmpty(userName))
        {
            ShowMsg("用户名不能听为空！");
            return;
        }
        // Uses the same LoginManager.FindUser as the lock flow, but with a callback that only
        // reports.
        LoginManager.Instance.FindUser(userName, OnFindUserComplete);
    }

    void OnFindUserComplete(string username, UserModel user)
    {
        if(user != null)
        {
            // Converts the model to UserInfo to read the name, nickname and VIP level for the log
            // line.
            UserInfo info = UserInfo.GetInfoByModel(user);
            ShowMsg("查到用户："+ info.userName +", "+ info.nickName +",level "+ info.vipLevel);
        }
        else
        {
            ShowMsg("用户不存在！");
        }
    }
    #endregion //EventFun
    //显示讯息
    void ShowMsg(string msg)
    {
        // Logs to both the console and the on-screen list, and drops the message if the list
        // component is missing.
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

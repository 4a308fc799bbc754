/*
 * Admin screen for gift packs. It builds an AwardInfo from the typed id, name, item list and
 * expiry date, then adds it through CodeManager. It can also list all stored packs and clear one
 * by id. The add and clear paths show LoginManager's mask before the request and hide it in the
 * completion callback. The add path also disables the generate button until its callback runs. All
 * feedback goes to the console and the on-screen log through ShowMsg.
 */
using UnityEngine;
using System;

/// <summary>
/// 管理员界面测试脚本 礼包配置
/// </summary>
public class AwardPanel : MonoBehaviour {

    UIInput idInput;
    UIInput nameInput;
    UIInput yearInput;
    UIInput monthInput;
    UIInput dayInput;
    UIInput awardListInput;
    UIInput clearIdInput;

    UIButton generateBtn;
    UIButton updateCloudBtn;
    UIButton clearCloudBtn;
    UIButton clearLogBtn;
    UIButton quitBtn;

    UITextList logTextList;

	// Use this for initialization
    /// <summary>
    /// 初始化
    /// </summary>
	void Awake () {
        idInput = transform.Find("Info/awardIdInput").GetComponent<UIInput>();
        nameInput = transform.Find("Info/awardNameInput").GetComponent<UIInput>();
        yearInput = transform.Find("Info/yearInput").GetComponent<UIInput>();
        monthInput = transform.Find("Info/monthInput").GetComponent<UIInput>();
        dayInput = transform.Find("Info/dayInput").GetComponent<UIInput>();
        awardListInput = transform.Find("Info/awardListInput").GetComponent<UIInput>();
        clearIdInput = transform.Find("Info/clearIdInput").GetComponent<UIInput>();

        logTextList = transform.Find("Info/msgWin/NoticeArea").GetComponent<UITextList>();

        generateBtn = transform.Find("Info/generateBtn").GetComponent<UIButton>();
        updateCloudBtn = transform.Find("Info/updateCloudBtn").GetComponent<UIButton>();
        clearCloudBtn = transform.Find("Info/clearCloudBtn").GetComponent<UIButton>();
        clearLogBtn = transform.Find("Info/clearLogBtn").GetComponent<UIButton>();
        quitBtn = transform.Find("Info/quitBtn").GetComponent<UIButton>();

        EventDelegate.Add(generateBtn.onClick, OnGenerateBtnClick);
        EventDelegate.Add(updateCloudBtn.onClick, OnUpdateCloudBtnClick);
        EventDelegate.Add(clearCloudBtn.onClick, OnClearCloudBtnClick);
        EventDelegate.Add(clearLogBtn.onClick, OnClearLogBtnClick);
        EventDelegate.Add(quitBtn.onClick, OnQuitBtnClick);

        // The quit button is wired above but hidden here, so its handler runs only if something
        // reactivates the button.
        quitBtn.gameObject.SetActive(false);
	}

    void Start()
    {
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnClearLogBtnClick()
    {
        Debug.Log("OnClearLogBtnClick");

        ClearMsg();
    }
    void OnClearCloudBtnClick()
    {
        Debug.Log("OnClearCloudBtnClick");
        string idStr = clearIdInput.value.Trim();
        if(string.IsNullOrEmpty(idStr))
        {
            ShowMsg("礼包id不能空！");
            return;
        }

        // The mask is raised only after validation passes, so an empty id returns without leaving
        // the mask shown.
        LoginManager.Instance.ShowMask(true);

        int id = int.Parse(idStr);
        CodeManager.Instance.ClearAwardInfo(id, ClearAwardInfoComplete);
    }

    void ClearAwardInfoComplete(int id)
    {
        ShowMsg("删除完成："+id);
        LoginManager.Instance.HideMask();
    }

    void OnUpdateCloudBtnClick()
    {
        Debug.Log("OnUpdateCloudBtnClick");
        // This button only reads every stored pack and prints it; nothing from the form is
        // written.
        CodeManager.Instance.GetAllAwardInfo(OnGetAllAwardComlete);
    }

    void OnGetAllAwardComlete(System.Collections.Generic.List<AwardInfo> awardList)
    {
        // An empty list prints a single not-found line. Otherwise a header is printed, then one
        // "id, content, endDate" line per pack.
        if(awardList.Count > 0)
        {
            ShowMsg("当前所有礼包信息:");
            foreach (var item in awardList)
            {
                ShowMsg(item.id + ", " + item.content + ", " + item.endDate);
            }

        }
        else
        {
            ShowMsg("没有找到礼包信息！");
        }
    }

    void OnGenerateBtnClick()
    {
        Debug.Log("OnGenerateBtnClick");
        // Fields are checked in the order id, year, month, day, item list, name. The first blank
        // one stops the handler with its own message, before anything is parsed.
        string idStr = idInput.value.Trim();
        if(string.IsNullOrEmpty(idStr))
        {
            ShowMsg("礼包id不能为空！");
            return;
        }

        string yearStr =yearInput.value.Trim();
        if(string.IsNullOrEmpty(yearStr))
        {
            ShowMsg("年份不能为空！");
            return;
        }

        string monthStr = monthInput.value.Trim();
        if(string.IsNullOrEmpty(monthStr))
        {
            ShowMsg("月份不能为空！");
            return;
        }

        string dayStr = dayInput.value.Trim();
        if(string.IsNullOrEmpty(dayStr))
        {
            ShowMsg("日期不能为空！");
            return;
        }

        string awardListStr = awardListInput.value.Trim();
        if(string.IsNullOrEmpty(awardListStr))
        {
            ShowMsg("物品列表不能为空！");
            return;
        }
        string awardName = nameInput.value.Trim();
        if(string.IsNullOrEmpty(awardName))
        {
            ShowMsg("礼包名称不能空！");
            return;
        }

        // Disabling the UIButton component keeps a second click from sending a duplicate add, and
        // OnAddAwardInfoComplete enables it again.
        generateBtn.enabled = false;
        int year = int.Parse(yearStr);
        int month = int.Parse(monthStr);
        int day = int.Parse(dayStr);

        // Setting the time to 23:59:59 keeps the pack valid through the whole final day instead of
        // ending at midnight. A bad date part throws here, before the mask is shown.
        DateTime endDt =new DateTime(year, month, day, 23, 59, 59);
        ShowMsg("礼包有效期至："+ endDt.ToShortDateString());

        AwardInfo info = new AwardInfo();
        info.id = int.Parse(idStr);
        info.name = awardName;
        info.content = awardListStr;
        info.endDate = endDt;
        ShowMsg("AwardInfo:"+info.id + "," + info.name + ", " + info.content + ", " + info.endDate.ToString());

        LoginManager.Instance.ShowMask(true);
        CodeManager.Instance.AddAwardInfoCloud(info, OnAddAwardInfoComplete);
    }

    void OnAddAwardInfoComplete(AwardInfo info)
    {
        // The mask and button are restored first, whether the add succeeded or not. A null info is
        // the failure signal.
        LoginManager.Instance.HideMask();
        generateBtn.enabled = true;

        if(info != null)
        {
            ShowMsg("添加完成：" + info.id +","+info.content+", "+ info.endDate.ToShortDateString());
        }
        else
        {
            ShowMsg("添加失败！");
        }
    }

    void OnQuitBtnClick()
    {
        Debug.Log("OnQuitBtnClick");
    }

    //显示讯息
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

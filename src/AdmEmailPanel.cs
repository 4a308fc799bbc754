/*
 * Admin form that composes an in-game mail carrying up to five item id/amount pairs and submits it
 * through EmailManager. With the system toggle on it builds a system-wide EmailInfo; with the
 * toggle off it builds an EmailUserInfo addressed to one receiver account. Awake resolves the
 * widgets by child path, binds the send and clear-log buttons, and fills in defaults. The send
 * handler checks that every field is non-empty, parses the numbers, and builds one of the two
 * records. It then passes a completion callback that writes to the on-screen log.
 */
using UnityEngine;

public class AdmEmailPanel : MonoBehaviour {
    private UIInput titleInput;     // 邮件标题
    private UIInput receiverInput;  // 收件人账号
    private UIInput contentInput;   // 邮件内容
    private UIInput validDaysInput; // 邮件有效期（天）

    private UIInput id1Input;       // 物品1id
    private UIInput id2Input;       // 物品2id
    private UIInput id3Input;       // 物品3id
    private UIInput id4Input;       // 物品4id
    private UIInput id5Input;       // 物品5id

    private UIInput amount1Input;   // 物品1数量
    private UIInput amount2Input;   // 物品2数量
    private UIInput amount3Input;   // 物品3数量
    private UIInput amount4Input;   // 物品4数量
    private UIInput amount5Input;   // 物品5数量

    private UIInput specialIndexInput;  // 邮件特殊标示
    private UIInput sendConditionInput; // 发送条件（1:无条件发送; 2:新玩家; 3:玩家角色等级）

    private UIButton generateEmailBtn; // 发送邮件按钮
    private UIButton getAllEmailsBtn;      // 获取全部邮件
    private UIButton clearLogBtn;      // 清理日志按钮
    /// <summary>
    /// Its value at click time chooses which record type is built and whether a receiver is
    /// required.
    /// </summary>
    private UIToggle systemEmailToggle; // 发送系统邮件

    private UITextList logTextList; // 信息网格面板

    private void Awake()
    {
        // 邮件标题
        titleInput = transform.Find("Info/titleInput").GetComponent<UIInput>();
        // 收件人账号
        receiverInput = transform.Find("Info/receiverInput").GetComponent<UIInput>();
        // 邮件内容
        contentInput = transform.Find("Info/contentInput").GetComponent<UIInput>();
        // 邮件有效期（天）
        validDaysInput = transform.Find("Info/validDaysInput").GetComponent<UIInput>();

        // 物品1id
        id1Input = transform.Find("Info/id1Input").GetComponent<UIInput>();
        // 物品2id
        id2Input = transform.Find("Info/id2Input").GetComponent<UIInput>();
        // 物品3id
        id3Input = transform.Find("Info/id3Input").GetComponent<UIInput>();
        // 物品4id
        id4Input = transform.Find("Info/id4Input").GetComponent<UIInput>();
        // 物品5id
        id5Input = transform.Find("Info/id5Input").GetComponent<UIInput>();
        
        // 物品1数量
        amount1Input = transform.Find("Info/amount1Input").GetComponent<UIInput>();
        // 物品2数量
        amount2Input = transform.Find("Info/amount2Input").GetComponent<UIInput>();
        // 物品3数量
        amount3Input = transform.Find("Info/amount3Input").GetComponent<UIInput>();
        // 物品4数量
        amount4Input = transform.Find("Info/amount4Input").GetComponent<UIInput>();
        // 物品5数量
        amount5Input = transform.Find("Info/amount5Input").GetComponent<UIInput>();

        // 邮件特殊标示
        specialIndexInput = transform.Find("Info/specialIndexInput").GetComponent<UIInput>();
        // 发送条件（1:无条件发送; 2:新玩家; 3:玩家角色等级）
        sendConditionInput = transform.Find("Info/sendConditionInput").GetComponent<UIInput>();

        // 系统邮件
        systemEmailToggle = transform.Find("Info/systemEmailToggle").GetComponent<UIToggle>();

        // 信息网格面板
        logTextList = transform.Find("Info/msgWin/NoticeArea").GetComponent<UITextList>();
        
        // 清理日志按钮
        clearLogBtn = transform.Find("Info/clearLogBtn").GetComponent<UIButton>();
        EventDelegate.Add(clearLogBtn.onClick, OnClearLogBtnClick);

        // 发送邮件按钮
        generateEmailBtn = transform.Find("Info/generateBtn").GetComponent<UIButton>();
        EventDelegate.Add(generateEmailBtn.onClick, OnGenerateEmailBtnClick);

        // The title gets placeholder text, all five item ids and amounts become 0, and valid days,
        // special index and send condition become 1. With these defaults, a mail with no items
        // passes every presence check without the admin editing those fields.
        titleInput.value = "默认邮件";

        id1Input.value = 0.ToString();
        id2Input.value = 0.ToString();
        id3Input.value = 0.ToString();
        id4Input.value = 0.ToString();
        id5Input.value = 0.ToString();

        amount1Input.value = 0.ToString();
        amount2Input.value = 0.ToString();
        amount3Input.value = 0.ToString();
        amount4Input.value = 0.ToString();
        amount5Input.value = 0.ToString();

        validDaysInput.value = 1.ToString();

        specialIndexInput.value = 1.ToString();
        sendConditionInput.value = 1.ToString();
    }

    /// <summary>
    /// Fields are read untrimmed, so only a truly empty string fails a check, and the order of the
    /// checks decides which message appears first. Every number goes through int.Parse, so
    /// non-numeric text in a numeric field throws and ends the click without a log line.
    /// </summary>
    void OnGenerateEmailBtnClick()
    {
        Debug.Log("OnGenerateEmailBtnClick");

        bool isSystemEmail = systemEmailToggle.value;

        // title
        string title = titleInput.value;
        if (string.IsNullOrEmpty(title))
        {
            ShowMsg("请输入邮件标题！");
            return;
        }

        // receiver
        string receiver = receiverInput.value;
        // A receiver is needed only for a per-user mail; for a system mail the receiver field is
        // read but never stored.
        if (!isSystemEmail && string.IsNullOrEmpty(receiver))
        {
            ShowMsg("请输入收件人账号！");
            return;
        }

        // content
        string content = contentInput.value;
        if (string.IsNullOrEmpty(content))
        {
            ShowMsg("请输入收件内容！");
            return;
        }

        // valid days
        string validDays = validDaysInput.value;
        if (string.IsNullOrEmpty(validDays))
        {
            ShowMsg("请输入有效日期！");
            return;
        }

        // 物品1
        string id1 = id1Input.value;
        if (string.IsNullOrEmpty(id1))
        {
            ShowMsg("请输入id1！");
            return;
        }

        // 物品2
        string id2 = id2Input.value;
        if (string.IsNullOrEmpty(id2))
        {
            ShowMsg("请输入id2！");
            return;
        }       

        // 物品3
        string id3 = id3Input.value;
        if (string.IsNullOrEmpty(id3))
        {
            ShowMsg("请输入id3！");
            return;
        }        

        // 物品4
        string id4 = id4Input.value;
        if (string.IsNullOrEmpty(id4))
        {
            ShowMsg("请输入id4！");
            return;
        }       
        
        // 物品5
        string id5 = id5Input.value;
        if (string.IsNullOrEmpty(id5))
        {
            ShowMsg("请输入id5！");
            return;
        }

        // Ids are parsed before the amount fields are checked, so a non-numeric id throws even
        // when an amount field is still empty.
        int iid1 = int.Parse(id1);
        int iid2 = int.Parse(id2);
        int iid3 = int.Parse(id3);
        int iid4 = int.Parse(id4);
        int iid5 = int.Parse(id5);

        // 物品数量
        string amount1 = amount1Input.value;
        if (string.IsNullOrEmpty(amount1))
        {
            ShowMsg("请输入id1数量！");
            return;
        }

        string amount2 = amount2Input.value;
        if (string.IsNullOrEmpty(amount2))
        {
            ShowMsg("请输入id2数量！");
            return;
        }

        string amount3 = amount3Input.value;
        if (string.IsNullOrEmpty(amount3))
        {
            ShowMsg("请输入id3数量！");
            return;
        }

        string amount4 = amount4Input.value;
        if (string.IsNullOrEmpty(amount4))
        {
            ShowMsg("请输入id4数量！");
            return;
        }

        string amount5 = amount5Input.value;
        if (string.IsNullOrEmpty(amount5))
        {
            ShowMsg("请输入id5数量！");
            return;
        }

        // 邮件特殊标识
        string specialIndexStr = specialIndexInput.value;
        if (string.IsNullOrEmpty(specialIndexStr))
        {
            ShowMsg("请输入邮件特殊标识！");
            return;
        }
        int specialIndex = int.Parse(specialIndexStr);

        // 发送条件（1:无条件发送; 2:新玩家; 3:玩家角色等级）
        string sendConditionStr = sendConditionInput.value;
        if (string.IsNullOrEmpty(sendConditionStr))
        {
            ShowMsg("请输入邮件特殊标识！");
            return;
        }
        int sendCondition = int.Parse(sendConditionStr);

        // Valid days is the only value checked for range: 0 or a negative number is rejected with
        // a message. Item ids and amounts may be any int, including negatives.
        int days = int.Parse(validDays);
        if (days <= 0)
        {
            ShowMsg("有效期输入非法，请重新输入！");
            return;
        }

        int iamount1 = int.Parse(amount1);
        int iamount2 = int.Parse(amount2);
        int iamount3 = int.Parse(amount3);
        int iamount4 = int.Parse(amount4);
        int iamount5 = int.Parse(amount5);

        if (isSystemEmail)
        {
            EmailInfo emailInfo = new EmailInfo();
            emailInfo.title = title;
            // The sender name is the fixed string "system", and no receiver or sender id is set on
            // this record type.
            emailInfo.addresser = "system";
            emailInfo.sendCondition = sendCondition;
            emailInfo.specialIndex = specialIndex;
            emailInfo.sendDate = System.DateTime.Now;
            // endDate reads DateTime.Now a second time, so it lies the given number of days after
            // a moment equal to or just after sendDate. With days = 7, it falls seven days after
            // sending.
            emailInfo.endDate = System.DateTime.Now.AddDays(days);
            emailInfo.content = content;          
            emailInfo.id1 = iid1;
            emailInfo.id2 = iid2;
            emailInfo.id3 = iid3;
            emailInfo.id4 = iid4;
            emailInfo.id5 = iid5;

            emailInfo.amount1 = iamount1;
            emailInfo.amount2 = iamount2;
            emailInfo.amount3 = iamount3;
            emailInfo.amount4 = iamount4;
            emailInfo.amount5 = iamount5;           
           
            // EmailManager hands the stored EmailInfo back to OnAddEmailComplete, which logs it.
            EmailManager.Instance.AddEmailInfoByCloud(emailInfo, OnAddEmailComplete);           
        }
        else
        {           
            EmailUserInfo emailU = new EmailUserInfo();
            emailU.title = title;
            emailU.addresser = "system";
            // The sender id is the unique identifier of the device running this panel, as reported
            // by Unity's SystemInfo.
            emailU.addresserId = SystemInfo.deviceUniqueIdentifier;
            emailU.receiver = receiver;
            emailU.sendCondition = specialIndex;
            emailU.specialIndex = specialIndex;           
            emailU.sendDate = System.DateTime.Now;
            emailU.endDate = System.DateTime.Now.AddDays(days);
            emailU.content = content;
            // This is always false here, because the branch runs only when the toggle is off.
            // isUsed and isReaded start false for every new mail.
            emailU.isSystemEmail = isSystemEmail;
            emailU.isUsed = false;
            emailU.isReaded = false;
            emailU.id1 = iid1;
            emailU.id2 = iid2;
            emailU.id3 = iid3;
            emailU.id4 = iid4;
            emailU.id5 = iid5;

            emailU.amount1 = iamount1;
            emailU.amount2 = iamount2;
            emailU.amount3 = iamount3;
            emailU.amount4 = iamount4;
            emailU.amount5 = iamount5;           

            // This callback takes no arguments, so its log line cannot show which record was
            // stored.
            EmailManager.Instance.AddEmailUserInfoByCloud(emailU, OnAddEmailUserComplete);           
        }      
    }   

    void OnAddEmailUserComplete()
    {
        Debug.Log("OnAddEmailUserComplete>>添加系统邮件完成！");
        ShowMsg("OnAddEmailUserComplete>>添加系统邮件完成！");
    }    

    /// <summary>
    /// Logs the objectId and title carried by the EmailInfo that EmailManager returns.
    /// </summary>
    void OnAddEmailComplete(EmailInfo info)
    {
        Debug.Log("OnAddEmailComplete>>添加系统邮件完成！objectId:" + info.objectId + ", title:" + info.title);
        ShowMsg("添加邮件完成！objectId: " + info.objectId + ", title: " + info.title);
    }

    #region msg
    void OnClearLogBtnClick()
    {
        ClearMsg();
    }

    /// <summary>
    /// When the text list is null, the message is dropped entirely, including the Debug.Log copy.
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

    #endregion
}

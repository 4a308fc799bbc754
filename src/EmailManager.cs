/*
 * Caches two kinds of in-game mail and keeps them in step with Bmob cloud tables through
 * LoginManager.Instance.Bmob. MailInfo rows live in the EmailInfo table, with per-user
 * MailUserInfo records in EmailUserInfo, and both are matched by dateTime. EmailInfo rows are read
 * from that same table as EmailModel2, and each user gets personal EmailUserInfo copies in the
 * EmailUser table. Cloud calls are asynchronous: the dictionaries change inside Bmob callbacks,
 * and callers learn of completion only through the delegates they pass. GetUserEmails chains three
 * steps: loading personal mails, loading system mails and issuing missing copies.
 */
using System;
using System.Collections.Generic;
using AlvadexTool;
using UnityEngine;
using LitJson;
using System.Threading;

using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.http;
using cn.bmob.json;
using cn.bmob.response;
using cn.bmob.exception;

public class EmailManager : MonoBehaviour
{
    /// <summary>
    /// Callback for AddEmailInfoByCloud. It receives the same EmailInfo that was passed in; if the
    /// create succeeded, its objectId has already been set from the cloud reply.
    /// </summary>
    public delegate void AddEmailUserComplete(EmailInfo info);
    /// <summary>
    /// Signature of the optional callback taken by GetAllMailByCloud.
    /// </summary>
    public delegate void QueryGetMainComplete();
    public delegate void QueryGetMainUserComplete();
    public delegate void QueryUpdateComplete();

    /// <summary>
    /// Set in Awake, so it stays null until this component has awoken; if several instances exist,
    /// the last one to run Awake wins. SendMails also goes through it rather than through this.
    /// </summary>
    public static EmailManager Instance { get; private set; }

    /// <summary>
    /// Becomes true in Update once both the public-mail load and the per-user-mail load have
    /// finished; nothing in this class sets it back to false.
    /// </summary>
    public bool isFirstInit = false; //是否是第一次初始化

    /// <summary>
    /// Both flags are set by the load callbacks and consumed by Update, which clears them after
    /// raising isFirstInit.
    /// </summary>
    private bool isMailInit = false; //是否获取完公共数据初始化
    private bool isMailUserInit = false; //是否获取完个人数据初始化

    /// <summary>
    /// Stored by GetUserEmails and fired by OnGetSystemEmailComplete at the end of the load chain.
    /// A second GetUserEmails call before the first ends replaces it, so only the latest caller is
    /// notified.
    /// </summary>
    QueryUpdateComplete getUserEmailCallback = null; //获取玩家邮件后回调

    /// <summary>
    /// Config table name that SendMails passes to ConfigPool.
    /// </summary>
    public const string MailConfigName = "Mail";

    //邮件
    private Dictionary<string, MailInfo> mailInfoDict = new Dictionary<string, MailInfo>();
    /// <summary>
    /// Keyed by MailInfo.objectId. The property hands out the live dictionary itself, so changes
    /// made by callers affect this cache.
    /// </summary>
    public Dictionary<string, MailInfo> MailInfoDict { get { return mailInfoDict; } }
    //玩家邮件状态
    private Dictionary<string, MailUserInfo> mailUserInfoDict = new Dictionary<string, MailUserInfo>();
    /// <summary>
    /// Keyed by MailUserInfo.objectId; filled by GetAllMailUserByCloud and AddMailUserInfoCloud.
    /// </summary>
    public Dictionary<string, MailUserInfo> MailUserInfoDict { get { return mailUserInfoDict; } }

    //新建邮件小页面
    private Dictionary<string, EmailInfo> emailInfoDict = new Dictionary<string, EmailInfo>();
    /// <summary>
    /// Keyed by the EmailInfo objectId. GetAllEmailByCloud rebuilds it, and OnGetEmailUserBySystem
    /// walks it to find system mails that have no personal copy yet.
    /// </summary>
    public Dictionary<string, EmailInfo> EmailInfoDict { get { return emailInfoDict; } }

    //玩家邮件
    private Dictionary<string, EmailUserInfo> emailUserInfoDict = new Dictionary<string, EmailUserInfo>();
    //获取系统邮件后，生成个人邮件
    private Dictionary<string, EmailUserInfo> emailUserAndSystemDict = new Dictionary<string, EmailUserInfo>();
    //有效的玩家邮件
    private Dictionary<string, EmailUserInfo> currentUserEmailDict = new Dictionary<string, EmailUserInfo>();
    /// <summary>
    /// The list the UI reads: every entry of emailUserInfoDict whose isUsed is false, rebuilt
    /// wholesale by SyncUpdateUserEmail. emailUserInfoDict holds the unexpired personal mails.
    /// emailUserAndSystemDict, keyed by addresserId, records which system mails were already
    /// issued, expired ones included.
    /// </summary>
    public Dictionary<string, EmailUserInfo> CurrentUserEmailDict { get{ return currentUserEmailDict; } }

    #region 公共邮件
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        // Polled every frame, and the two loads may finish in either order. Example: mail users
        // arrive at frame 10 and mails at frame 12, so isFirstInit is set at frame 12. Clearing
        // the flags means a later reload raises it again only after both loads finish anew.
        if (isMailUserInit && isMailInit)
        {
            isFirstInit = true;
            isMailUserInit = false;
            isMailInit = false;
        }
    }

    void OnGetComplete()
    {
    }

    void AddMailInfo(MailInfo info)
    {
        // Keeps the first entry for an objectId; a later info with the same key is ignored rather
        // than replacing it.
        MailInfo mailInfo = null;
        mailInfoDict.TryGetValue(info.objectId, out mailInfo);
        if (mailInfo == null)
        {
            mailInfoDict.Add(info.objectId, info);
        }
    }

    public MailInfo GetMailInfo(string objectId)
    {
        MailInfo mailInfo = null;
        // Returns null when the objectId is not cached.
        mailInfoDict.TryGetValue(objectId, out mailInfo);
        return mailInfo;
    }

    void RemoveMailInfo(string objectId)
    {
        MailInfo mailInfo = null;
        mailInfoDict.TryGetValue(objectId, out mailInfo);
        if (mailInfo != null)
        {
            mailInfoDict.Remove(objectId);
        }
    }

    //邮件用户数据本地化
    void AddMailUserInfo(MailUserInfo info)
    {
        // Same first-wins rule as AddMailInfo, keyed by MailUserInfo.objectId.
        MailUserInfo mailInfo = null;
        mailUserInfoDict.TryGetValue(info.objectId, out mailInfo);
        if (mailInfo == null)
        {
            mailUserInfoDict.Add(info.objectId, info);
        }
    }

    public MailUserInfo GetMailUserInfo(string objectId)
    {
        MailUserInfo mailInfo = null;
        mailUserInfoDict.TryGetValue(objectId, out mailInfo);
        return mailInfo;
    }

    void RemoveMailUserInfo(string objectId)
    {
        MailUserInfo mailInfo = null;
        mailUserInfoDict.TryGetValue(objectId, out mailInfo);
        if (mailInfo != null)
        {
            mailUserInfoDict.Remove(objectId);
        }
    }

    /// <summary>
    /// 公共邮件 云端
    /// </summary>
    /// <param name="callback"></param>
    public void GetAllMailByCloud(QueryGetMainComplete callback = null)
    {
        Debug.Log("GetAllMailByCloud");
        BmobQuery query = new BmobQuery();
        BmobQuery query1 = new BmobQuery();
        BmobQuery query2 = new BmobQuery();

        var userName = LoginManager.Instance.userInfo.userName;
        // query1 carries the user condition and is OR-ed with query2, so the request returns rows
        // whose receiver is either this user's name or the literal "system".
        query1.WhereEqualTo("receiver", userName);
        query2.WhereEqualTo("receiver", "system");

        List<BmobQuery> queryList = new List<BmobQuery>();
        queryList.Add(query2);
        query1.Or(queryList.ToArray());

        // Rows are read as EmailModel and converted with MailInfo.GetInfoByModel. The cache is
        // cleared only on success, so a failed query keeps the previous mails, leaves isMailInit
        // unset and never invokes callback.
        LoginManager.Instance.Bmob.Find<EmailModel>("EmailInfo", query1, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailModel> dataList = resp.results;
                print("GetAllMailByCloud>>公共邮件数：" + dataList.Count);
                mailInfoDict.Clear();

                foreach (var item in dataList)
                {
                    print("GetAllMailByCloud>>>获取对象： " + AlvadexTool.Util.JsonToString(item));
                    MailInfo info = MailInfo.GetInfoByModel(item);

                    AddMailInfo(info);
                }

                isMailInit = true;

                if (null != callback)
                    callback();
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }

    void OnGetMainComplete()
    {
        Debug.Log("OnGetMainComplete>>" + mailInfoDict.Count);
    }

    /// <summary>
    /// Uploads one public mail unless a row with the same dateTime already exists, so dateTime
    /// serves as the duplicate key. The lookup and the create are two separate requests. callback
    /// runs after a successful create or a failed lookup; a found duplicate or a failed create ends
    /// without calling it.
    /// </summary>
    public void AddMailInfoCloud(MailInfo info, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        Debug.Log("AddMailInfoCloud>>添加邮件:" + info.dateTime);

        var userName = LoginManager.Instance.userInfo.userName;

        if (string.IsNullOrEmpty(userName))
        {
            Debug.Log("username is null or empty!");
            return;
        }

        EmailModel model = null;
        // Payload for Create; it is built before the lookup but sent only when no match is found.
        EmailModel updateMdel = MailInfo.TransformToModel(info);

        BmobQuery query = new BmobQuery();
        BmobDate time1 = info.dateTime;
        query.WhereEqualTo("dateTime", time1);

        LoginManager.Instance.Bmob.Find<EmailModel>("EmailInfo", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailModel> dataList = resp.results;
                Debug.Log("AddMailInfoCloud>>返回个数" + dataList.Count);

                // If several rows share the dateTime, model ends as the last one returned; here
                // only whether it is null matters.
                foreach (var item in dataList)
                {
                    print("AddMailInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }

                if (model == null)
                {
                    print("AddMailInfoCloud>>" + updateMdel.dateTime);

                    LoginManager.Instance.Bmob.Create("EmailInfo", updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }

                        AddMailInfo(info); // 公共邮件，不需要记录objectId
                        print("AddMailInfoCloud>>保存成功2, @");

                        if (null != callback)
                            callback();
                    });
                }
                else
                {
                    Debug.Log("UpdateBoxInfoCloud>>已存在" + info.dateTime);
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (null != callback)
                    callback();
            }
        });
    }

    /// <summary>
    /// Finds the EmailInfo row by dateTime and deletes it by the cloud objectId of the row found.
    /// The local entry is then removed by info.objectId, not by that row's id. callback runs only
    /// after a successful delete.
    /// </summary>
    public void DeleteMailInfoCloud(MailInfo info, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        Debug.Log("DeleteMailInfoCloud>>删除邮件:" + info.dateTime);

        var userName = LoginManager.Instance.userInfo.userName;

        if (string.IsNullOrEmpty(userName))
        {
            Debug.Log("username is null or empty!");
            return;
        }

        EmailModel model = null;
        // Used only for the log line before the delete.
        EmailModel updateMdel = MailInfo.TransformToModel(info);

        BmobQuery query = new BmobQuery();

        BmobDate time1 = info.dateTime;
        query.WhereEqualTo("dateTime", time1);

        LoginManager.Instance.Bmob.Find<EmailModel>("EmailInfo", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailModel> dataList = resp.results;
                Debug.Log("UpdateBoxInfoCloud>>返回个数" + dataList.Count);

                // Same last-match rule as AddMailInfoCloud: when several rows share the dateTime,
                // only the last one returned is deleted.
                foreach (var item in dataList)
                {
                    print("DeleteMailInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }

                if (model != null)
                {
                    print("DeleteMailInfoCloud>>" + updateMdel.dateTime);

                    LoginManager.Instance.Bmob.Delete("EmailInfo", model.objectId, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("删除失败, 失败原因为： " + exception2.Message);
                            return;
                        }

                        RemoveMailInfo(info.objectId);
                        print("DeleteMailInfoCloud>>删除成功, @");

                        if (null != callback)
                            callback();
                    });
                }
                else
                {
                    Debug.Log("DeleteMailInfoCloud>>不存在" + info.dateTime);
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }

    /// <summary>
    /// 用户获取邮件状态
    /// </summary>
    /// <param name="callback"></param>
    public void GetAllMailUserByCloud(QueryUpdateComplete callback = null)
    {
        Debug.Log("GetAllMailUserByCloud");
        // Loads this user's per-mail records from EmailUserInfo, matched on userName.
        BmobQuery query = new BmobQuery();

        var userName = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("userName", userName);
        query.Count();
        LoginManager.Instance.Bmob.Find<EmailUserModel>("EmailUserInfo", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel> dataList = resp.results;
                // Cleared only on success. A failure leaves isMailUserInit unset and callback
                // uncalled, so this attempt cannot raise isFirstInit.
                mailUserInfoDict.Clear();

                foreach (var item in dataList)
                {
                    print("GetAllMailByCloud>>>获取对象： " + AlvadexTool.Util.JsonToString(item));
                    MailUserInfo info = MailUserInfo.GetInfoByModel(item);

                    AddMailUserInfo(info);
                }

                isMailUserInit = true;

                if (null != callback)
                    callback();
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }

    void OnGetMailUserComplete()
    {
        Debug.Log("OnGetMailUserComplete>>玩家邮件：" + mailUserInfoDict.Count);
    }

    /// <summary>
    /// Records that this user has a given mail by creating an EmailUserInfo row, unless one already
    /// exists for that userName and dateTime pair. callback runs only after the create succeeds; an
    /// existing record ends without it.
    /// </summary>
    public void AddMailUserInfoCloud(MailUserInfo info, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        var userName = LoginManager.Instance.userInfo.userName;

        if (string.IsNullOrEmpty(userName))
        {
            Debug.Log("username is null or empty!");
            return;
        }

        EmailUserModel model = null;

        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", userName);
        BmobDate time1 = info.dateTime;
        query.WhereEqualTo("dateTime", time1);

        LoginManager.Instance.Bmob.Find<EmailUserModel>("EmailUserInfo", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel> dataList = resp.results;
                Debug.Log("AddMailUserInfoCloud>>返回个数" + dataList.Count);

                foreach (var item in dataList)
                {
                    print("AddMailUserInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }

                if (model == null)
                {
                    EmailUserModel model2 = new EmailUserModel();

                    // Only dateTime and userName go to the cloud; the rest of info is kept locally
                    // through AddMailUserInfo.
                    model2.dateTime = info.dateTime; 
                    model2.userName = userName;

                    print("AddMailUserInfoCloud>>" + model2.dateTime);

                    LoginManager.Instance.Bmob.Create("EmailUserInfo", model2, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }

                        AddMailUserInfo(info);
                        print("AddMailUserInfoCloud>>保存成功2, @");

                        if (null != callback)
                            callback();
                    });
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }

    /// <summary>
    /// Deletes the last EmailUserInfo row that matches this user and dateTime, then removes
    /// info.objectId from the cache. callback runs only after a successful delete.
    /// </summary>
    public void DeleteMailUserInfoCloud(MailUserInfo info, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        var userName = LoginManager.Instance.userInfo.userName;

        if (string.IsNullOrEmpty(userName))
        {
            Debug.Log("username is null or empty!");
            return;
        }

        EmailUserModel model = null;

        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", userName);
        BmobDate time1 = info.dateTime;
        query.WhereEqualTo("dateTime", time1);

        LoginManager.Instance.Bmob.Find<EmailUserModel>("EmailUserInfo", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel> dataList = resp.results;
                Debug.Log("DeleteMailUserInfoCloud>>返回个数" + dataList.Count);

                foreach (var item in dataList)
                {
                    print("DeleteMailUserInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }

                if (model != null)
                {
                    LoginManager.Instance.Bmob.Delete("EmailUserInfo", model.objectId, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }

                        Debug.Log("DeleteMailUserInfoCloud>>删除成功" + info.dateTime);

                        RemoveMailUserInfo(info.objectId);

                        if (null != callback)
                            callback();
                    });
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }
    #endregion

    #region 安排新邮件
    /// <summary>
    /// 安排邮件
    /// </summary>
    public void SendMails()
    {
        // Each key of the Mail config must parse as an int, and so must every Type, Amount,
        // SendCondition and SpecialMail value. int.Parse throws FormatException otherwise, so one
        // bad cell aborts the whole batch before any upload starts.
        JsonData dataDict = ConfigPool.Instance.GetConfigByName(MailConfigName);
        List<MailInfo> dataList = new List<MailInfo>();

        foreach (var key in dataDict.Keys)
        {
            int itemId = int.Parse(key);
            MailInfo info = new MailInfo();
            info.title = ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Title").ToString();
            info.addresser = ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Addresser").ToString(); //邮件发送人
            info.content = ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Text").ToString();

            // Sleeps one second per entry so every mail gets a different DateTime.Now.
            // AddMailInfoCloud treats an existing dateTime as already sent, so equal stamps would
            // drop all but the first. This blocks the calling thread: a config of five entries
            // stalls it for about five seconds.
            System.Threading.Thread.Sleep(1000);
            info.dateTime = DateTime.Now;
            info.id1 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Type1").ToString());
            info.amount1 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Amount1").ToString());
            info.id2 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Type2").ToString());
            info.amount2 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Amount2").ToString());
            info.id3 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Type3").ToString());
            info.amount3 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Amount3").ToString());
            info.id4 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Type4").ToString());
            info.amount4 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Amount4").ToString());
            info.id5 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Type5").ToString());
            info.amount5 = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "Amount5").ToString());
            info.sendCondition = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "SendCondition").ToString());
            info.specialIndex = int.Parse(ConfigPool.Instance.GetConfigValue(MailConfigName, itemId.ToString(), "SpecialMail").ToString());

            dataList.Add(info);
        }

        // Uploads start only after the whole list is built, and they run without a callback, so
        // the caller is not told when they finish or fail.
        foreach (MailInfo item in dataList)
        {
            EmailManager.Instance.AddMailInfoCloud(item);
        }
    }

    /// <summary>
    /// 邮箱是否失效，默认保存7天
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public bool isDateInvalid(DateTime dateTime)
    {
        // Worked case: now is the 10th at noon, so endDate is the 3rd at noon. A dateTime of the
        // 3rd at 11:00 compares below it and returns true, while exactly the 3rd at noon compares
        // equal and returns false.
        DateTime endDate = DateTime.Now.AddDays(-7);

        return DateTime.Compare(dateTime, endDate) < 0;
    }
    #endregion

    #region 新建邮件
    //新建邮件小页面
    void AddEmailInfo(EmailInfo info)
    {
        // First-wins insert keyed by the EmailInfo objectId, as in the other Add helpers.
        EmailInfo emailInfo = null;
        emailInfoDict.TryGetValue(info.objectId, out emailInfo);
        if (emailInfo == null)
            emailInfoDict.Add(info.objectId, info);
    }

    public EmailInfo GetEmailInfo(string objectId)
    {
        EmailInfo emailInfo = null;
        emailInfoDict.TryGetValue(objectId, out emailInfo);
        return emailInfo;
    }

    void RemoveEmailInfo(string objectId)
    {
        EmailInfo emailInfo = null;
        emailInfoDict.TryGetValue(objectId, out emailInfo);
        if (emailInfo != null)
            emailInfoDict.Remove(objectId);
    }
    #endregion

    #region 玩家邮件
    //玩家邮件
    void AddEmailUserInfo(EmailUserInfo info)
    {
        // Keyed by the personal mail's objectId, which AddEmailUserInfoByCloud sets from the
        // create reply before calling this.
        EmailUserInfo emailUserInfo = null;
        emailUserInfoDict.TryGetValue(info.objectId, out emailUserInfo);
        if (emailUserInfo == null)
            emailUserInfoDict.Add(info.objectId, info);
    }

    EmailUserInfo GetEmailUserInfo(string objectId)
    {
        EmailUserInfo emailUserInfo = null;
        emailUserInfoDict.TryGetValue(objectId, out emailUserInfo);
        return emailUserInfo;
    }

    void RemoveEmailUserInfo(string objectId)
    {
        EmailUserInfo emailUserInfo = null;
        emailUserInfoDict.TryGetValue(objectId, out emailUserInfo);
        if (emailUserInfo != null)
            emailUserInfoDict.Remove(objectId);
    }

    /// <summary>
    /// Keyed by addresserId rather than objectId. OnGetEmailUserBySystem looks it up with an
    /// EmailInfo objectId, so a personal copy counts as issued only when its addresserId equals
    /// that id. The first copy per addresserId is kept.
    /// </summary>
    void AddEmailUserAndSystem(EmailUserInfo info)
    {
        EmailUserInfo emailUserInfo = null;
        emailUserAndSystemDict.TryGetValue(info.addresserId, out emailUserInfo);
        if (emailUserInfo == null)
            emailUserAndSystemDict.Add(info.addresserId, info);
    }

    EmailUserInfo GetEmailUserAndSystem(string objectId)
    {
        EmailUserInfo emailUserInfo = null;
        emailUserAndSystemDict.TryGetValue(objectId, out emailUserInfo);
        return emailUserInfo;
    }

    /// <summary>
    /// Holds references to the same EmailUserInfo objects as emailUserInfoDict, so flag changes
    /// made through either dictionary are seen by both.
    /// </summary>
    void AddCurrentUserEmail(EmailUserInfo info)
    {
        EmailUserInfo emailUserInfo = null;
        currentUserEmailDict.TryGetValue(info.objectId, out emailUserInfo);
        if (emailUserInfo == null)
            currentUserEmailDict.Add(info.objectId, info);
    }

    EmailUserInfo GetCurrentUserEmail(string objectId)
    {
        EmailUserInfo emailUserInfo = null;
        currentUserEmailDict.TryGetValue(objectId, out emailUserInfo);
        return emailUserInfo;
    }

    void RemoveCurrentUserEmail(string objectId)
    {
        EmailUserInfo emailUserInfo = null;
        currentUserEmailDict.TryGetValue(objectId, out emailUserInfo);
        if (emailUserInfo != null)
            currentUserEmailDict.Remove(objectId);
    }
    #endregion

    #region 云端操作(新建邮件，玩家邮件)
    /// <summary>
    /// Reads the whole EmailInfo table through EmailModel2 with no receiver condition;
    /// GetAllMailByCloud reads the same table as EmailModel.
    /// </summary>
    void GetAllEmailByCloud(QueryUpdateComplete callback = null)
    {
        Debug.Log("GetAllEmailByCloud");
        BmobQuery query = new BmobQuery();

        var userName = LoginManager.Instance.userInfo.userName;
        query.Count();
        LoginManager.Instance.Bmob.Find<EmailModel2>("EmailInfo", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailModel2> dataList = resp.results;
                // On success the cache is rebuilt and issuing of missing copies follows. On
                // failure callback runs at once, so the GetUserEmails chain still completes but no
                // system mails are issued.
                emailInfoDict.Clear();

                foreach (var item in dataList)
                {
                    EmailInfo info = EmailInfo.GetInfoByModel(item);

                    AddEmailInfo(info);
                }

                OnGetEmailUserBySystem(callback);

            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (null != callback)
                    callback();
            }
        });
    }

    /// <summary>
    /// Creates an EmailInfo row from info. On success it copies the new cloud objectId into info
    /// and caches it under that key. callback receives info on both success and failure; after a
    /// failure info has not been given resp.objectId.
    /// </summary>
    public void AddEmailInfoByCloud(EmailInfo info, AddEmailUserComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        EmailModel2 updateMdel = EmailInfo.TransformToModel(info);

        print("AddEmailInfoByCloud>>" + updateMdel.title);

        LoginManager.Instance.Bmob.Create("EmailInfo", updateMdel, (resp, exception) =>
        {
            if (exception != null)
            {
                print("保存失败2, 失败原因为： " + exception.Message);
                if (null != callback)
                    callback(info);
                return;
            }

            info.objectId = resp.objectId;
            AddEmailInfo(info);
            if (null != callback)
                callback(info);
        });
    }

    /// <summary>
    /// The counters and the completion callback live in fields, so a second call before the
    /// previous one reports overwrites them.
    /// </summary>
    void OnGetEmailUserBySystem(QueryUpdateComplete callback = null)
    {
        validCount = 0;
        getEmailBySystemCount = 0;
        getEmailBySystemComplete = callback;

        List<EmailUserInfo> validList = new List<EmailUserInfo>();

        foreach (var item in emailInfoDict)
        {
            var key = item.Key;
            EmailInfo value = item.Value;

            // This lookup depends on GetAllEmailUserByCloud having filled emailUserAndSystemDict
            // first, which is why GetUserEmails loads personal mails before the system table.
            // Without that, every system mail would be issued again.
            EmailUserInfo info = GetEmailUserAndSystem(key);
            if (info == null) //没有生成个人邮件
            {
                info = EmailUserInfo.GetEmailUserInfobyEmailInfo(value);
                validList.Add(info);
            }
        }

        if (validList.Count == 0)   //没有分配新系统邮件
        {
            if (null != getEmailBySystemComplete)
                getEmailBySystemComplete();
        }
        else
        {
            // Worked case: four system mails, one already issued, give validCount 3, and
            // OnGetEmailUserBySystemComplete fires the final callback on its third call.
            // validCount is set before any create starts, so an early reply cannot finish the
            // count too soon.
            validCount = validList.Count;
            foreach (EmailUserInfo info in validList)
            {
                AddEmailUserInfoByCloud(info, OnGetEmailUserBySystemComplete);
            }
            
        }
    }

    int validCount = 0;
    int getEmailBySystemCount = 0;
    QueryUpdateComplete getEmailBySystemComplete = null;

    /// <summary>
    /// Counts both successful and failed creates, because AddEmailUserInfoByCloud calls back in
    /// either case.
    /// </summary>
    void OnGetEmailUserBySystemComplete()
    {
        getEmailBySystemCount++;

        if (getEmailBySystemCount == validCount)  //分配完成
        {
            if (null != getEmailBySystemComplete)
                getEmailBySystemComplete();
        }
    }

    /// <summary>
    /// Loads the personal mails addressed to this user from the EmailUser table, ordered by
    /// endDate.
    /// </summary>
    void GetAllEmailUserByCloud(QueryUpdateComplete callback = null)
    {
        Debug.Log("GetAllEmailUserByCloud");
        BmobQuery query = new BmobQuery();

        var userName = LoginManager.Instance.userInfo.userName;
        query.WhereEqualTo("receiver", userName);

        List<BmobQuery> queryList = new List<BmobQuery>();
        BmobQuery query1 = new BmobQuery();
        BmobQuery query2 = new BmobQuery();
        queryList.Add(query2);

        query.And(queryList.ToArray());

        query.OrderBy("endDate");
        // Caps the reply at 1000 rows; personal mails beyond that are not loaded.
        query.Limit(1000);
        query.Count();
        LoginManager.Instance.Bmob.Find<EmailUserModel2>("EmailUser", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel2> dataList = resp.results;
                print("GetAllEmailUserByCloud>>>个人邮件个数： " + dataList.Count);
                // Cleared only on success. On failure the previous local mails stay and the
                // load ends without system-mail assignment.
                emailUserInfoDict.Clear();

                foreach (var item in dataList)
                {
                    print("GetAllEmailUserByCloud>>>获取对象： " + AlvadexTool.Util.JsonToString(item));
                    EmailUserInfo info = EmailUserInfo.GetInfoByModel(item);

                    //过滤掉失效邮件
                    DateTime dateEnd = DateTime.Now;
                    // Mails whose endDate is now or earlier are skipped, but expired system mails
                    // are still recorded in emailUserAndSystemDict so they are not issued again.
                    if (DateTime.Compare(dateEnd, info.endDate) >= 0)
                    {
                        if (info.isSystemEmail)
                            AddEmailUserAndSystem(info);
                        continue;
                    }

                    AddEmailUserInfo(info);

                    if (info.isSystemEmail)
                        AddEmailUserAndSystem(info);
                }

                // Rebuilds CurrentUserEmailDict before callback, so the next step and the UI see
                // the fresh list.
                SyncUpdateUserEmail();

                if (null != callback)
                    callback();

            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
                OnGetSystemEmailComplete();
            }
        });
    }

    /// <summary>
    /// Creates one personal EmailUser row. On success info takes the new objectId, is cached, and
    /// the visible list is rebuilt. On a failed create callback still runs, so the batch counters
    /// advance.
    /// </summary>
    public void AddEmailUserInfoByCloud(EmailUserInfo info, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        EmailUserModel2 updateMdel = EmailUserInfo.TransformToModel(info);

        print("AddEmailUserInfoByCloud>>" + updateMdel.title);

        LoginManager.Instance.Bmob.Create("EmailUser", updateMdel, (resp, exception) =>
        {
            if (exception != null)
            {
                print("保存失败2, 失败原因为： " + exception.Message);
                if (null != callback)
                    callback();
                return;
            }

            info.objectId = resp.objectId;
            AddEmailUserInfo(info);
            SyncUpdateUserEmail();

            if (null != callback)
                callback();
        });
    }

    /// <summary>
    /// Deletes a non-system personal mail: finds the row by receiver and objectId, deletes it, then
    /// drops it locally and rebuilds the visible list. callback runs after a successful delete or a
    /// failed lookup; no match, a failed delete or an empty user name ends without it.
    /// </summary>
    void DeleteEmailUserInfobyCloud(string objectId, QueryUpdateComplete callback = null)
    {
        if (!LoginManager.Instance)
            return;

        var userName = LoginManager.Instance.userInfo.userName;

        if (string.IsNullOrEmpty(userName))
        {
            Debug.Log("username is null or empty!");
            return;
        }

        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("receiver", userName);

        List<BmobQuery> queryList = new List<BmobQuery>();
        BmobQuery query1 = new BmobQuery();
        query1.WhereEqualTo("objectId", objectId);
        queryList.Add(query1);

        query.And(queryList.ToArray());

        EmailUserModel2 model = null;

        LoginManager.Instance.Bmob.Find<EmailUserModel2>("EmailUser", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel2> dataList = resp.results;
   
                foreach (var item in dataList)
                {
                    model = item;
                }

                if (model != null)
                {
                    LoginManager.Instance.Bmob.Delete("EmailUser", model.objectId, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }

                        RemoveEmailUserInfo(objectId);
                        SyncUpdateUserEmail();

                        if (null != callback)
                            callback();
                    });
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
                if (null != callback)
                    callback();
            }
        });
    }

    /// <summary>
    /// Hides a system mail instead of deleting it by setting isUsed and isReaded in the cloud and
    /// then locally. SyncUpdateUserEmail then leaves it out of CurrentUserEmailDict because isUsed
    /// is true.
    /// </summary>
    void UpdateEmailUserUseStateByCloud(string objectId, QueryUpdateComplete callback = null)
    {
        var userName = LoginManager.Instance.userInfo.userName;

        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("receiver", userName);

        List<BmobQuery> queryList = new List<BmobQuery>();
        BmobQuery query1 = new BmobQuery();
        query1.WhereEqualTo("objectId", objectId);
        queryList.Add(query1);

        query.And(queryList.ToArray());

        EmailUserModel2 model = null;

        LoginManager.Instance.Bmob.Find<EmailUserModel2>("EmailUser", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel2> dataList = resp.results;

                foreach (var item in dataList)
                {
                    print("DeleteMailUserInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }

                if (model != null)
                {
                    // A fresh model carrying only the two flags is sent to Update for the objectId
                    // of the row found.
                    EmailUserModel2 updateMdel = new EmailUserModel2();
                    updateMdel.isUsed = true;
                    updateMdel.isReaded = true;
                    LoginManager.Instance.Bmob.Update("EmailUser", model.objectId, updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }

                        Debug.Log("DeleteMailUserInfoCloud>>删除成功" + objectId);

                        var info = GetEmailUserInfo(objectId);
                        if (info != null)
                        {
                            info.isReaded = true;
                            info.isUsed = true;
                            SyncUpdateUserEmail();
                        }

                        if (null != callback)
                            callback();
                    });
                }
                else
                {
                    // No matching row still reports completion; a failed lookup or a failed update
                    // does not.
                    if (null != callback)
                        callback();
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }

    /// <summary>
    /// Marks one personal mail read, first in the cloud and then locally. Unlike the use-state
    /// update, callback also runs when the update fails; it is skipped only when the lookup fails.
    /// </summary>
    void UpdateEmailUserReadStateByCloud(string objectId, QueryUpdateComplete callback = null)
    {
        var userName = LoginManager.Instance.userInfo.userName;

        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("receiver", userName);

        List<BmobQuery> queryList = new List<BmobQuery>();
        BmobQuery query1 = new BmobQuery();
        query1.WhereEqualTo("objectId", objectId);
        queryList.Add(query1);

        query.And(queryList.ToArray());

        EmailUserModel2 model = null;

        LoginManager.Instance.Bmob.Find<EmailUserModel2>("EmailUser", query, (resp, exception) =>
        {
            if (exception == null)
            {
                List<EmailUserModel2> dataList = resp.results;

                foreach (var item in dataList)
                {
                    print("DeleteMailUserInfoCloud>>返回对象： " + AlvadexTool.Util.JsonToString(item));
                    model = item;
                }

                if (model != null)
                {
                    EmailUserModel2 updateMdel = new EmailUserModel2();
                    updateMdel.isReaded = true;
                    LoginManager.Instance.Bmob.Update("EmailUser", model.objectId, updateMdel, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            if (null != callback)
                                callback();

                            print("保存失败2, 失败原因为： " + exception2.Message);
                            return;
                        }

                        Debug.Log("DeleteMailUserInfoCloud>>删除成功" + objectId);

                        // The local flag is set only if the mail is still cached; the cloud update
                        // stands either way.
                        var info = GetEmailUserInfo(objectId);
                        if (info != null)
                        {
                            info.isReaded = true;
                            SyncUpdateUserEmail();
                        }

                        if (null != callback)
                            callback();
                    });
                }
                else
                {
                    if (null != callback)
                        callback();
                }
            }
            else
            {
                print("查询失败, 失败原因为： " + exception.Message);
            }
        });
    }
    #endregion

    #region 同步玩家邮件: 客户端
    //同步玩家邮件
    void SyncUpdateUserEmail()
    {
        // Full rebuild rather than an incremental change: callers change emailUserInfoDict first
        // and then call this, so removals and isUsed changes both drop out. Example: three mails,
        // one of them isUsed, give two entries.
        currentUserEmailDict.Clear();

        foreach (var item in emailUserInfoDict)
        {
            var key = item.Key;
            var value = item.Value;

            if (!value.isUsed)
                AddCurrentUserEmail(value);
        }
    }

    void TestAddEmailUser()
    {
        // Creates ten cloud EmailInfo rows with the same title, each with an endDate already seven
        // days in the past.
        for (int i = 0; i < 10; i++)
        {
            EmailInfo info = new EmailInfo();
            info.title = "客户端添加测试3";
            info.content = "测试测试。。。。";
            info.sendDate = DateTime.Now;
            info.endDate = DateTime.Now.AddDays(-7);
            AddEmailInfoByCloud(info);
        }
    }
    #endregion

    #region 外部接口: 获取玩家邮件，删除玩家邮件，已读玩家邮件
    /// <summary>
    /// 获取玩家邮件
    /// </summary>
    /// <param name="callback"></param>
    public void GetUserEmails(QueryUpdateComplete callback = null)
    {
        // Chain: the personal mails load first; OnGetAllEmailUserComplete then loads the system
        // table and issues missing copies; OnGetSystemEmailComplete finally fires this callback.
        getUserEmailCallback = callback;
        GetAllEmailUserByCloud(OnGetAllEmailUserComplete);
    }

    public void DeleteUserEmail(string objectId, QueryUpdateComplete callback = null)
    {
        // Only mails in CurrentUserEmailDict are handled; an unknown or already used objectId just
        // reports completion.
        var info = GetCurrentUserEmail(objectId);
        if (info != null)
        {
            // System copies are marked used rather than deleted. A used row is still loaded and
            // recorded in emailUserAndSystemDict, whereas a deleted one would leave its EmailInfo
            // unmatched and be issued again once the cache starts empty.
            if (info.isSystemEmail)
            {
                UpdateEmailUserUseStateByCloud(objectId, callback);
            }
            else
            {
                DeleteEmailUserInfobyCloud(objectId, callback);
            }
        }
        else
        {
            if (null != callback)
                callback();
        }
    }

    public void ReadUserEmail(string objectId, QueryUpdateComplete callback = null)
    {
        // Goes straight to the cloud without checking the local cache first, unlike
        // DeleteUserEmail.
        UpdateEmailUserReadStateByCloud(objectId, callback);
    }

    void OnGetAllEmailUserComplete()
    {
        // Runs only after the personal-mail query succeeded; on failure GetAllEmailUserByCloud
        // ends the load directly.
        GetAllEmailByCloud(OnGetSystemEmailComplete);
    }

    /// <summary>
    /// Final step of GetUserEmails; it is also reached directly when the personal-mail query fails.
    /// </summary>
    void OnGetSystemEmailComplete()
    {
        if (null != getUserEmailCallback)
            getUserEmailCallback();
    }

    #endregion
}

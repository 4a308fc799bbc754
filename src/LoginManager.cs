/*
 * Runs the game's login flow from the SDK login callback to loading the main scene, using the
 * cloud backend reached through the Bmob component. After a three-second wait, it picks an
 * account: either one of three fixed GDJ names, or (after a version check) an iOS keychain uid or
 * the device identifier. It then checks the LockUserInfo table before logging in with the shared
 * password. A failed login, or a user with no role records, leads to registration through the
 * "Register" endpoint and then a delayed second login. A successful login builds userInfo, adds
 * the game manager components in timed batches, and polls a set of init flags before loading
 * MainUIScene or AdminScene. The same component also keeps a server clock ticking once a second,
 * stores per-session consume counters and the daily notice flag in PlayerPrefs, loads filter words
 * and shows or hides the wait mask.
 */
using cn.bmob.api;

using cn.bmob.io;

using cn.bmob.response;

using cn.bmob.http;

using DYUnityLib;

using AlvadexTool;

using System;

using System.IO;

using System.Text;

using System.Collections;

using System.Collections.Generic;

using System.Timers;

using UnityEngine;


using UnityEngine.SceneManagement;

using FormulaBase;

/// <summary>

/// 登录管理器

/// 功能1：登录游戏模块，包括：账号信息查询（是否存在需要注册）、注册账号信息

/// </summary>

public class LoginManager : MonoBehaviour

{

    /// <summary>
    /// Chooses which of the three fixed GDJ account names OnLoginBySdk logs in with when
    /// isApplyForGDJ is set.
    /// </summary>
    public enum ApplyType

    {

        Account_1,

        Account_2,

        Account_3,

    }

    #region  static var

    public static bool isReqThreeKingdomsSuccess =false;

    #endregion

    /// <summary>
    /// Assigned in Awake, so the most recently awakened LoginManager is the one other code reaches.
    /// </summary>
    public static LoginManager Instance { get; private set; }

    /// <summary>
    /// Password sent with every login and registration in this class; LoginByAccount overwrites it
    /// with the password it is given.
    /// </summary>
    public string globalPassword = "YOUR_GLOBAL_PASSWORD";

    /// <summary>
    /// Starts as the device clock. OnGetServerTimeComplete replaces it with the server timestamp,
    /// and UpdateServerTime then advances it. Until that happens, OnFindLockUserComplete compares
    /// lock end times against the device time.
    /// </summary>
    [HideInInspector]

    public DateTime currentServerTime = DateTime.Now;

    [HideInInspector]

    public List<string> filterWords = new List<string>();

    public bool isApplyForGDJ = false;

    public ApplyType applyTypeForGDJ = ApplyType.Account_1;

    /// <summary>
    /// Account names used as the username in the GDJ branch of OnLoginBySdk.
    /// </summary>
    public const string GDJ_Account_1 = "GDJ_Account_1";

    public const string GDJ_Account_2 = "GDJ_Account_2";

    public const string GDJ_Account_3 = "GDJ_Account_3";



    /// <summary>
    /// When true, the AdminLogin panel stays visible and the SDK login callback is ignored. A
    /// missing user also hides the mask instead of registering, and AdminScene is loaded instead of
    /// MainUIScene.
    /// </summary>
    public bool isAdminMode = false;

    public BmobUnity Bmob { get; private set; }



    private GameObject bmobGo;



    public UserInfo userInfo;



    /// <summary>
    /// Set by FindUserComplete or OnLoginSuccess; InitGameData builds userInfo from it, so it must
    /// be set before InitGameData runs.
    /// </summary>
    private UserModel currentUser;

    //注册

    private UserModel registerUser;

    /// <summary>
    /// registerName and registerPsw are written only after the Register endpoint succeeds;
    /// DelayLogin logs in with registerName.
    /// </summary>
    private string registerName;

    private string registerPsw;

    [HideInInspector]

    public string headIconName = "TOUXIANG";

    /// <summary>
    /// Seconds that Update lets checkNetwordTime accumulate before showing the network error.
    /// </summary>
    private float loginTimeOut = 60;

    /// <summary>
    /// FindUser passes the last matching record, or null when the query returned none.
    /// </summary>
    public delegate void QueryFindUserCompleteDel(string username, UserModel user);

    public QueryFindUserCompleteDel OnFindUserCallback;



    /// <summary>
    /// OnRegister invokes this with the registered username and the generated nickname.
    /// </summary>
    public delegate void QueryRegisterCompleteDel(string username, string nick);

    public QueryRegisterCompleteDel OnRegisterCallback;



    private bool isTryRegister = false;



    /// <summary>

    /// 更新配置标志

    /// </summary>

    public bool isUpdateConfig = false;



    public UILabel msgLabel;

    public UILabel warmLabel;



    public GameObject uiroot;



    [HideInInspector]

    public bool isFirstLogin;



    public bool isShowLog;



    [HideInInspector]

    public bool isNoSdk;



    [HideInInspector]

    public float checkNetwordTime = 0;



    /// <summary>
    /// Update only counts toward the timeout while this is true and the timeout has not fired;
    /// InitGameData clears it once login data is ready.
    /// </summary>
    private bool isCheckNetwork = false;



    private bool isLoginTimeOut = false;





    public int atkAttribute = 0;



    [HideInInspector]

    public bool isNoticeShowed;



    public delegate void UpdateUserInfoCompleteDel();
    
    /// <summary>
    /// Drained front to back by OnUpdateComplete.
    /// </summary>
    private Queue<UpdateUserInfoCompleteDel> updateUserInfoQueue = new Queue<UpdateUserInfoCompleteDel>();



    public static string threeKingdomsKillCdKey;

    

    public GameObject UpdateWarm;

    public GameObject LoadWarm;

    public static bool isAuditMode = false;



    public string curAccount;

    private string curPassword;

    public string curNick;

    public UIButton logBtn;



    /// <summary>
    /// EnterMainScene waits until IsAllDataOk sees all eight of these flags true; this class itself
    /// raises only isAddManagersComplete.
    /// </summary>
    [HideInInspector]

    public bool isSongInited;

    [HideInInspector]

    public bool isBackpackInited;

    [HideInInspector]

    public bool isBoxInited;

    [HideInInspector]

    public bool isActiveInited;

    [HideInInspector]

    public bool isLoginLogInited;

    [HideInInspector]

    public bool isMarketInited;

    [HideInInspector]

    public bool isAddManagersComplete;

    [HideInInspector]

    public bool isShowStatusInited;



    public int testRoleType = 1001;

    public int testInstrument = 501001;

    public int testPetId = 1001;

    public bool isSdkAble = true;

    /// <summary>
    /// Written by OnGetVersionComplete and OnQueryRegisterComplete; OnLoginBySdk declares a local
    /// of the same name that hides this field.
    /// </summary>
    private string userName = string.Empty;



    /// <summary>
    /// Sets Instance first, then hides the admin panel outside admin mode and wires the log button.
    /// It also hooks BillManager.loginCallback, so a successful SDK login enters
    /// OnLoginBySdkSuccess. DontDestroyOnLoad keeps this object, and the coroutines it runs, alive
    /// across the scene loads that end the login.
    /// </summary>
    void Awake()

    {

        Instance = this;

        ShowWarmMsg(string.Empty);



        if (isAdminMode == false)

        {

            GameObject adminPanel = GameObject.Find("AdminLogin");

            if (adminPanel != null)

            {

                adminPanel.SetActive(false);

            }

        }



        // logBtn must be assigned, since its onClick list is read directly.
        EventDelegate.Add(logBtn.onClick, OnLogBtnClick);

        // Every cloud call in this class goes through this component, so a BmobUnity must sit on
        // the same GameObject.
        Bmob = gameObject.GetComponent<BmobUnity>();

        

        ShowLog("注册sdk登录回调事件");

        BillManager.loginCallback = OnLoginBySdkSuccess;

        DontDestroyOnLoad(gameObject);

    }



    private void OnLogBtnClick()

    {

        ShowLog(" log ....");

    }



    /// <summary>
    /// Only reports whether the network is available; login itself starts from the SDK callback,
    /// not here.
    /// </summary>
    void Start()

    {

        ShowWarmMsg("正在加载游戏...");

        bool isNetwordOk = Util.CheckNetwordAvailable();

        if (isNetwordOk)

        {

            ShowLog("LoginManager>>>> 网络可用~~~");

        }

        else

        {

            ShowLog("LoginManager>>>>网络不可用");

            if (warmLabel)

            {

                warmLabel.text = "网络异常，请检查~";

            }

            ShowWarmMsg("网络异常，请检查...");

        }

    }



    



    /// <summary>
    /// Pumps IxbeviaTimerManager each frame. The login timeout fires once: when the accumulated
    /// time passes loginTimeOut (60 s by default), isLoginTimeOut stops further counting.
    /// </summary>
    void Update()

    {

        IxbeviaTimerManager.Run();



        if (isCheckNetwork && !isLoginTimeOut)

        {

            checkNetwordTime += Time.deltaTime;

            if (checkNetwordTime > loginTimeOut)

            {

                isLoginTimeOut = true;

                isCheckNetwork = false;

                if (warmLabel != null)

                {

                    warmLabel.text = "网络异常，请检查~~~";

                }

                ShowWarmMsg("网络异常，请检查~");

            }

        }

    }

    #region log

    /// <summary>
    /// On going to the background in GameScene, an ended battle or a dead role just freezes time;
    /// otherwise the fight menu's pause button is pressed so the battle UI shows the pause. Other
    /// scenes freeze time directly. On resume, time restarts only if FixUpdateTimer is not paused,
    /// so a battle paused through the menu stays paused.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        // 暂停==游戏切换至后台
        if (pause)
        {
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                if (StageBattleComponent.Instance.IsGameEnd() || BattleRoleAttributeComponent.Instance.IsDead())
                {
                    Time.timeScale = 0;
                }
                else
                {
                    FightMenuPanel.Instance.ClickPauseButton();
                }
            }
            else
            {
                // 设置游戏暂停
                Time.timeScale = 0;
            }
        }
        else
        {
            if(!FixUpdateTimer.IsPausing())
                Time.timeScale = 1;
        }
    }



    /// <summary>
    /// Unregisters the timer identified by param, making the callback fire once, then logs how many
    /// timers remain.
    /// </summary>
    private void OnTimerCallback(object param)

    {

        IxbeviaTimerManager.UnRegister(param);



        Debug.Log("当前剩余定时器个数：" + IxbeviaTimerManager.timerDict.Count);

    }

    #endregion



    private void CheckConfigUpdateResult(int ret)

    {

    }



    private void OnLoginBySdkFail()

    {

        ShowLog("sdk登录失败");

        ShowWarmMsg("sdk登录失败");

    }

    /// <summary>
    /// 单机版本sdk登录成功回调事件
    /// </summary>
    private void OnLoginBySdkSuccess()
    {
        // Admin sessions enter through OnAdmLoginSuccess instead, so the SDK callback is ignored
        // for them.
        if (isAdminMode)
            return;

        ShowLog("[LoginManager] OnLoginBySdkSuccess");
        StartCoroutine(OnLoginBySdk());
    }



    /// <summary>
    /// Waits three seconds, then takes one of two paths. The GDJ path logs straight into a fixed
    /// account and skips the version check. The other path asks VersionManager for the latest
    /// version and continues in OnGetVersionComplete.
    /// </summary>
    IEnumerator OnLoginBySdk()

    {

        ShowLog("OnLoginBySdk ");
        yield return new WaitForSeconds(3);

        string userName = string.Empty;



        if (isApplyForGDJ)
        {

            // There is no default case, so any other ApplyType value leaves userName empty.
            switch (applyTypeForGDJ)

            {

                case ApplyType.Account_1:

                    userName = GDJ_Account_1;

                break;

                case ApplyType.Account_2:

                    userName = GDJ_Account_2;

                    break;

                case ApplyType.Account_3:

                    userName = GDJ_Account_3;

                    break;

            }



            Debug.Log("GDJ申请版本>> account:" + userName);
            curAccount = userName;
            curPassword = globalPassword;
            // The lock check continues the flow: OnFindLockUserComplete calls OnLogin when the
            // account is usable.
            FindLockUser(curAccount);

        }

        else if (VersionManager.Instance != null)

        {

            ShowLog("校验游戏版本...");

            ShowWarmMsg("校验游戏版本...");

            VersionManager.Instance.GetAppVersionByCloud(OnGetVersionComplete);



        }

        else

        {

            ShowLog("error: VersionManager null");

        }



    }



    /// <summary>
    /// A null or empty latestVersion counts as up to date. A negative result from
    /// CompareVersion(current, latest) shows the update prompt and halts login; otherwise the
    /// account is derived and the lock check begins.
    /// </summary>
    void OnGetVersionComplete(string latestVersion)

    {

        ShowLog("校验游戏版本完成>>>version:" + Application.version + " latestVersion:"+latestVersion);



        bool isNeedUpdate = false;



        if (!string.IsNullOrEmpty(latestVersion) && VersionManager.CompareVersion(Application.version, latestVersion) < 0)

        {

            string curVersion = Application.version;

            string newVersion = latestVersion;

            string showInfo = "当前版本 " + curVersion + "； 最新版本 " + newVersion;

            Debug.Log(showInfo);



            if (UpdateWarm != null)

            {

                // UpdateWarm must have an Info/msgTxt child carrying a UILabel.
                UILabel ulabel = UpdateWarm.transform.Find("Info/msgTxt").GetComponent<UILabel>();

                ulabel.text = showInfo;

            }



            isNeedUpdate = true;

        }



        if (isNeedUpdate)
        {

            ShowLog("当前版本 " + Application.version + ", 最新版本 " + VersionManager.Instance.currentChannelVersion.latestVersion);



            // Freezes time and swaps the loading panel for the update panel; login does not
            // continue from this branch.
            Time.timeScale = 0;

            UpdateWarm.SetActive(true);

            LoadWarm.SetActive(false);

        }

        else
        {
            #region ccc
            // 取ios.uid作为profile_userid
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iOS, the keychain uid becomes the account. When none is stored yet, the
                // device identifier is saved there, so reinstalling keeps the same account; other
                // platforms use the device identifier directly.
                Debug.Log("IOS:检查keychain中是否存在,用uid作为用户账号，保证卸载重装uid不变");
                string KeyChainService, uid;
                KeyChainBinding.GetKeyChainData(out KeyChainService, out uid);
                if (string.IsNullOrEmpty(uid))
                {
                    userName = SystemInfo.deviceUniqueIdentifier;
                    string servicename = "SelvavioGame";
                    string str0 = userName;
                    KeyChainBinding.SetKeyChainData(servicename, str0);
                }
                else
                {
                    userName = uid;
                }
            }
            else
            {
                Debug.Log("非ios平台：使用DUID登录。");
                userName = SystemInfo.deviceUniqueIdentifier;
            }
            #endregion
            // curAccount and curPassword are kept for the later register and login steps, which
            // read curAccount again.
            curAccount = userName;
            curPassword = globalPassword;

            ShowLog("OnLoginBySdkResult>>校验用户信息,是否封号:"+ curAccount);
            ShowWarmMsg("校验用户信息...");
            // 进入游戏之前需要确保正常使用
            FindLockUser(curAccount);
        }

    }



    /// <summary>
    /// Queries LockUserInfo by userName and keeps the last returned record. A query error still
    /// calls OnFindLockUserComplete with null, so login goes on as for an unlocked account. An
    /// exception thrown while issuing the query is only logged, and the flow stops there.
    /// </summary>
    void FindLockUser(string username)
    {
        LockUserModel user = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("userName", username);

        try
        {
            Bmob.Find<LockUserModel>("LockUserInfo", query, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    ShowLog("FindUser>>查询失败, 失败原因为： " + exception.Message);
                    ShowWarmMsg("用户信息校验失败,请重新登录!");
                    OnFindLockUserComplete(username, null);
                    return;
                }

                List<LockUserModel> rs = resp.results;
                Debug.Log("FindLockUser return count>>" + rs.Count);
                ShowLog("FindLockUser >>返回个数:" + rs.Count);
                foreach (LockUserModel model in rs)
                {
                    print("FindLockUser返回对象： " + toString(model));
                    user = model;
                }

                OnFindLockUserComplete(username, user);

            });
        }
        catch (Exception e)
        {
            ShowLog("FindUser>>直行查找抛出异常");
            Debug.Log("FindUser>>直行查找抛出异常");
        }
    }

    /// <summary>
    /// A permanent lock shows a message and stops. A timed lock that ended before currentServerTime
    /// deletes the record and logs in; one still running shows its end time and stops. No record
    /// logs in directly. The password is always globalPassword.
    /// </summary>
    void OnFindLockUserComplete(string username, LockUserModel model)
    {
        ShowLog("OnFindLockUserComplete>>>查找封号结果完成username:" + username);
        if (model != null)
        {
            LockUserInfo info = LockUserInfo.GetInfoByModel(model);

            if (info.isPermanent)
            {
                ShowWarmMsg("抱歉您的账号已被禁用！");

                ShowLog("抱歉您的账号已被禁用");
            }
            else
            {
                if (currentServerTime > info.lockEndTime)
                {
                    Debug.Log("可以解除限制了~");
                    // DeleteLockUser runs on its own; OnLogin does not wait for the deletion to
                    // finish.
                    DeleteLockUser(username);
                    OnLogin(username, globalPassword);
                }
                else
                {
                    ShowWarmMsg("您的账号受限，" + info.lockEndTime + " 后恢复正常！");
                }
            }
        }
        else
        {
            ShowLog("用户可正常使用:" + username);
            OnLogin(username, globalPassword);
        }

    }

    /// <summary>

    /// 从bmob平台查找指定账号的封号记录

    /// </summary>

    /// <param name="username"></param>

    void DeleteLockUser(string username)
    {
        // Runs its own query again and deletes only the last matching record by objectId; query
        // and delete errors are only printed.
        string userName = username;



        if (!string.IsNullOrEmpty(userName))
        {

            LockUserModel model = null;



            BmobQuery query = new BmobQuery();

            query.WhereEqualTo("userName", username);



            Bmob.Find<LockUserModel>("LockUserInfo", query, (resp, exception) =>

            {

                if (exception != null)

                {

                    print("查询失败, 失败原因为： " + exception.Message);

                    return;

                }



                List<LockUserModel> rs = resp.results;

                Debug.Log("DeleteLockUser>>返回个数" + rs.Count);

                foreach (LockUserModel lmodel in rs)

                {
                    print("DeleteLockUser>>返回对象： " + Util.JsonToString(lmodel));

                    model = lmodel;

                }



                if (model != null)
                {
                    Bmob.Delete("LockUserInfo", model.objectId, (resp2, exception2) =>
                    {
                        if (exception2 != null)
                        {
                            print("删除失败, 失败原因为： " + exception2.Message);
                            return;
                        }
                        print("删除锁定信息成功！");
                    });
                }

            });

        }

        else
        {
            Debug.Log("username is null or empty!");
        }


    }


    /// <summary>
    /// The network check here only logs. The query matches _User on username, and the callback
    /// receives the last match or null. On a query error the callback is not invoked, so the
    /// caller's flow stops.
    /// </summary>
    public void FindUser(string userName, QueryFindUserCompleteDel callback)
    {
        Debug.Log("FindUser>>" + userName);
        ShowLog("FindUser >>" + userName);

        bool isNetwordOk = Util.CheckNetwordAvailable();
        if (isNetwordOk)
        {
            ShowLog("LoginManager>>>> 网络可用~~~");
        }
        else
        {
            ShowLog("LoginManager>>>>网络不可用");
        }
        UserModel user = null;
        BmobQuery query = new BmobQuery();
        query.WhereEqualTo("username", userName);

        
        try
        {
            // A null Bmob is only logged; the Find call below still runs.
            if (Bmob == null)
                ShowLog("FindUser >> error:004");
            Bmob.Find<UserModel>("_User", query, (resp, exception) =>

            {

                ShowLog("FindUser >> 004");

                if (exception != null)

                {

                    print("查询失败, 失败原因为： " + exception.Message);

                    ShowLog("FindUser>>查询失败, 失败原因为： " + exception.Message);



                    return;

                }



                List<UserModel> rs = resp.results;

                Debug.Log("FindUser return count>>" + rs.Count);

                ShowLog("FindUser 111>>返回个数:" + rs.Count);



                foreach (UserModel s in rs)

                {

                    ShowLog("FindUser返回对象 >>" + s.nickname);



                    user = s;



                }



                if (callback != null)

                {

                    callback(userName, user);

                }



            });

        }



        catch (Exception e)

        {

            ShowLog("FindUser>>直行查找抛出异常");

        }

    }

    /// <summary>
    /// 根据用户名查找用户信息完成，账号非法判定
    /// </summary>
    /// <param name="name"></param>
    /// <param name="user"></param>
    void FindUserComplete(string name, UserModel user)
    {
        ShowLog("FindUserComplete >> 查找用户完成");

        // 查找到用户，可以正常登录
        if (user != null)
        {
            ShowLog("FindUserComplete >> 002");

            currentUser = user;
            // 判断账户是否被封号。
            FindLockUser(user.username);
        }

        // 查找不到用户，注册新的账户信息
        else
        {
            Debug.Log("FindUserComplete>> 用户不存在333" + name);
            if (isAdminMode)
            {
                HideMask();
            }
            else
            {
                ShowLog("FindUserComplete>>用户不存在,自动注册>>" + name);
                
                ShowWarmMsg("首次登录，正在为您注册用户信息...");
                
                ClearLocalDownRecord();
                Debug.LogError("register 111");
                OnRegister(name, OnQueryRegisterComplete);

            }

        }

    }



    /// <summary>
    /// Derives the account the same way OnGetVersionComplete does, but logs in straight away,
    /// without a version or lock check.
    /// </summary>
    private void OnLoginByDeviceId()

    {

        Debug.Log("OnLoginByDeviceId");

        ShowLog("OnLoginByDeviceId>>识别码登录");

        string account = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string KeyChainService, uid;
            KeyChainBinding.GetKeyChainData(out KeyChainService, out uid);

            if (string.IsNullOrEmpty(uid))
            {

                account = SystemInfo.deviceUniqueIdentifier;

                string servicename = "SelvavioGame";
                string str0 = account;
                KeyChainBinding.SetKeyChainData(servicename, str0);

            }
            else
            {
                account = uid;
            }

        }
        else
        {

            account = SystemInfo.deviceUniqueIdentifier;

        }



        curAccount = account;

        this.StartCoroutine(UserLogin(curAccount, globalPassword));
    }
    /// <summary>

    /// 登录

    /// </summary>

    /// <param name="account"></param>

    /// <param name="psw"></param>

    private void OnLogin(string account, string psw)

    {

        ShowLog("OnLogin>>账号登录:" + account);

        ShowWarmMsg("获取个人信息...");

        StartCoroutine(UserLogin(account, psw));
    }



    /// <summary>
    /// Waits one second before logging in. Any login error goes to OnLoginFail, which registers
    /// curAccount; a success goes on to the role lookup.
    /// </summary>
    IEnumerator UserLogin(string account, string psw)

    {
        // delay login for wait background download data ready
        yield return new WaitForSeconds(1);

        ShowLog("UserLogin>> account=" + account);
        Bmob.Login<UserModel>(account, psw, (resp, exception) =>
        {
            if (exception != null)
            {
                ShowLog("OnLogin>>登录失败:" + exception.Message);
                OnLoginFail();
                return;
            }
            ShowLog("OnLogin>>登录成功");
            print("登录成功");
            // 返回json对象
            OnLoginSuccess(resp);
        });
    }

    /// <summary>
    /// Stores the logged-in user, then fetches its role records; OnGetRoleComplete decides between
    /// registering and entering the game.
    /// </summary>
    public void OnLoginSuccess(UserModel model )

    {

        ShowLog("登录成功。。。");

        Debug.Log("登录成功!" + model.nickname + ",vipLevel>>" + model.vipLevel);



        currentUser = model;

   

        string name = model.username;


 

        RoleInfoManager.Instance.GetRoleInfoByCloud(OnGetRoleComplete);

    }



    /// <summary>
    /// No role records is treated as an incomplete registration, and curAccount is registered
    /// again, which leads back to login through DelayLogin.
    /// </summary>
    void OnGetRoleComplete(List<RoleModel> list)

    {

        if (list.Count <= 0)
        {
            Debug.LogError("register again  2222");
            OnRegister(curAccount, OnQueryRegisterComplete);

        }

        else

        { 

            InitGameData(); 

        }

    }



    /// <summary>
    /// Replaces userInfo with one built from currentUser and restores Time.timeScale after any
    /// earlier pause. It then starts manager setup and scene entry together; EnterMainScene waits
    /// for the init flags that the managers depend on.
    /// </summary>
    void InitGameData()

    {

        if (userInfo == null)

            userInfo = new UserInfo();

        userInfo = UserInfo.GetInfoByModel(currentUser);



        ShowLog("登录成功!>>" + currentUser.nickname + ",vipLevel>>" + currentUser.vipLevel);



        Debug.Log("初始化数据，进入游戏");

        isCheckNetwork = false;



        userInfo.OnUserInfoChangeEvent += OnUserInfoChangeEvent;

        Time.timeScale = 1;



        StartCoroutine(InitGameMangers());

        StartCoroutine(EnterMainScene(2));

    }



    /// <summary>
    /// Runs the same manager setup and scene wait as InitGameData, without building userInfo from a
    /// logged-in user.
    /// </summary>
    public void OnAdmLoginSuccess()
    {
        Debug.LogError("OnAdmLoginSuccess");
        StartCoroutine(InitGameMangers());
        StartCoroutine(EnterMainScene(2));
    }


    /// <summary>

    /// 登录失败，则说明用户不存在需要注册 

    /// </summary>

    public void OnLoginFail()
    {


        // Every login failure is treated as a missing user, so outside admin mode this registers
        // curAccount.
        ShowLog("登录失败，注册新用户；" + curAccount);



        Debug.Log("FindUserComplete>> 用户不存在333" + name);

        if (isAdminMode)

        {

            HideMask();

        }

        else

        {

            ShowLog("FindUserComplete>>用户不存在,自动注册>>" + name);

            

            ShowWarmMsg("首次登录，正在为您注册用户信息...");

            

            ClearLocalDownRecord();
            Debug.LogError("register 3333");
            OnRegister(curAccount, OnQueryRegisterComplete);
        }

    }



    /// <summary>
    /// Sends uname, psw, nick and deviceId to the "Register" cloud endpoint. On success it records
    /// registerName/registerPsw and calls back with the name and the generated nick. On error it
    /// shows the code 100 message and stops. An empty username is only logged.
    /// </summary>
    void OnRegister(string username, QueryRegisterCompleteDel callback = null)

    {

        ShowLog("账号注册...");

        if (!string.IsNullOrEmpty(username))

        {
            BmobKV kv = new BmobKV();

            string did = SystemInfo.deviceUniqueIdentifier;



            string uname = username;

            string pwd = globalPassword;

            // The nickname is generated before the request, so curNick holds it even if
            // registration fails.
            string nick = GetRandomNick();
            curNick = nick;
            kv.Put("uname", uname);

            kv.Put("psw", pwd);

            kv.Put("nick", nick);

            kv.Put("deviceId", did);
            Bmob.Endpoint<Hashtable>("Register", kv, (resp, exception) =>
            {
                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);

                    ShowLog("账号注册>>失败：" + exception.Message);

                    ShowWarmMsg("网络异常，请检查，code:100");

                    return;

                }

                Hashtable script = resp.data;

                foreach (object key in script.Keys)

                {

                    Debug.Log("OnRegister>> key:" + key);

                }

                registerName = uname;

                registerPsw = globalPassword;

                ShowLog("账号注册>>注册成功：" + uname);

                if (callback != null)

                {

                    callback(registerName, nick);

                }

            });

        }
        



        else

        {
            Debug.Log("username is null or empty!");
        }

    }


    /// <summary>
    /// Marks a first login, so EnterMainScene later zeroes the consume counters and clears activity
    /// data. It also initialises local role info and logs in again after DelayLogin's one-second
    /// wait.
    /// </summary>
    void OnQueryRegisterComplete(string uname, string nick)
    {
        Debug.Log("OnQueryRegisterComplete>>");

        userName = uname;



        isFirstLogin = true;


        ShowLog("注册完成,自动登录：" + uname);

        Debug.Log("注册完成, 自动登录：" + uname);

        curNick = nick;
        // 本地数据初始化
        RoleInfoManager.Instance.InitRoleInfo();

        // delay for after register backdata handle first login                

        StartCoroutine(DelayLogin());

    }

    /// <summary>
    /// Logs in with registerName, which runs OnLoginSuccess, then the role lookup, then
    /// InitGameData.
    /// </summary>
    IEnumerator DelayLogin()
    {

        Debug.Log("DelayLogin>>等待1s后登录获取用户信息");
        yield return new WaitForSeconds(1);
        OnLogin(registerName, globalPassword);
    }

    /// <summary>

    /// 用账号登录功能

    /// </summary>

    /// <param name="account"></param>

    /// <param name="psw"></param>

    public void LoginByAccount(string account, string psw)

    {

        // Entry for account login: replacing globalPassword makes every later login or
        // registration in this session use psw, then FindUser feeds FindUserComplete.
        Debug.Log("账号登录：" + account);

        globalPassword = psw;

        FindUser(account, FindUserComplete);

    }



    // 清空本地下载记录

    public void ClearLocalDownRecord()

    {

        // Deletes the file named by SongDownloadManager.loacalLoadedFileName under
        // Util.GetDataPath(); it runs before each automatic registration.
        if (Directory.Exists(Util.GetDataPath()))

        {

            string key = Util.GetDataPath() + "//" + SongDownloadManager.loacalLoadedFileName;



            if (File.Exists(key))

            {

                File.Delete(key);

            }

        }

        else

        {

            Debug.Log("下载歌曲本地保存记录文件路径不存在！");

        }

    }



    /// <summary>
    /// Public entry that starts the scene-entry coroutine.
    /// </summary>
    public void EnterMainScene()
    {
        StartCoroutine(EnterMainScene(2));
    }



    /// <summary>
    /// Runs queued callbacks in the order they were queued, skipping nulls; callbacks queued during
    /// the loop also run before it ends.
    /// </summary>
    private void OnUpdateComplete()

    {

        Debug.Log("LoginManager>>>>>OnUpdateComplete ");

        while (updateUserInfoQueue.Count > 0)

        {

            UpdateUserInfoCompleteDel callback = updateUserInfoQueue.Dequeue();

            if (callback != null)

            {

                Debug.Log("更新用户属性完成回调！");

                callback();

            }

        }

    }



    /// <summary>

    /// 用户参数变化事件响应

    /// </summary>

    /// <param name="type"></param>

    private void OnUserInfoChangeEvent(UserInfoType type)

    {

    }

    #region 进入游戏场景


    /// <summary>
    /// Polls IsAllDataOk once per frame. On a non-admin first login it waits one second, then
    /// zeroes the consume counters and clears activity data. It requests server time without
    /// waiting for it, initialises user songs, then loads the admin or main UI scene
    /// asynchronously.
    /// </summary>
    IEnumerator EnterMainScene(float t)
    {
        while (!IsAllDataOk())

        {

            yield return new WaitForEndOfFrame();

        }
        if (isFirstLogin && isAdminMode == false)
        {
            yield return new WaitForSeconds(1);
            Debug.Log("完成分配默认数据数据！>>>>>>>>>>>>>>>>>>>>>>>>");
            ResetConsume();
            ActivityInfoManager.Instance.ClearLocalData();

        }

        ShowWarmMsg("数据加载完成，准备进入游戏...");
        Instance.GetServerTime();



        yield return new WaitForEndOfFrame();
        SongManager.Instance.InitUserSong();
        Debug.LogError("进入主场景");
        if (isAdminMode)

        {

            HideMask();

            asyOp = SceneManager.LoadSceneAsync("AdminScene");

        }

        else

        {
            // Needs userInfo, which InitGameData sets before this coroutine starts.
            Engin_TalkingDataGA.Instance.onEnterStartScene(userInfo.userName, userInfo.nickName);

            asyOp = SceneManager.LoadSceneAsync("MainUIScene");

        }
        yield return asyOp;

    }

    private AsyncOperation asyOp;

    /// <summary>
    /// Only SongManager's default init decides the result; the backpack flag appears in the log
    /// text alone.
    /// </summary>
    bool isFirstLoginDataOk()

    {

        bool isOk = false;



        if (SongManager.Instance.isDefaultInitOk)

        {

            isOk = true;

            Debug.Log("注册时默认分配数据完毕~");

            ShowLog("注册时默认分配数据完毕~");

        }

        else
        {

            ShowLog("注册时默认分配数据中...song：" + SongManager.Instance.isDefaultInitOk + ",Backpack：" + BackpackInfoMangager.Instance.isDefaultInitOk);

        }



        return isOk;

    }



    /// <summary>
    /// True only when all eight init flags are set; EnterMainScene loops on this.
    /// </summary>
    bool IsAllDataOk()

    {

        bool isOk = false;



        if (isSongInited && isBackpackInited && isBoxInited && isActiveInited && isLoginLogInited && isMarketInited && isAddManagersComplete && isShowStatusInited)

        {

            isOk = true;

            Debug.Log("所有数据初始化完毕，可以进入主场景~");

            ShowLog("所有数据初始化完毕，可以进入主场景~~");

        }



        return isOk;

    }



    /// <summary>
    /// Reuses the object tagged GameManager or creates one, then adds managers in batches with
    /// one-second gaps and a two-second gap before SongManager, seven seconds of waiting in all.
    /// isAddManagersComplete is raised only after SongManager is added. The object is then kept
    /// across scene loads.
    /// </summary>
    IEnumerator InitGameMangers()
    {

        ShowWarmMsg("加载游戏数据...");

        ShowLog("加载游戏数据...");

        GameObject managerGo = GameObject.FindGameObjectWithTag("GameManager");



        if (managerGo == null)

        {

            ShowLog("InitGameMangers 1");

            managerGo = new GameObject("GameManager");

            // Unity throws if the GameManager tag is not defined in the project's tag list.
            managerGo.tag = "GameManager";

        }



        #region Depend on AlvadexTool Have A ShowLog

        managerGo.AddComponent<NoticeManager>();

        managerGo.AddComponent<UpdateManager>();

        managerGo.AddComponent<ThreadManager>();

        managerGo.AddComponent<DownloadManager>();

        #endregion

        ShowLog("InitGameMangers 2");

        yield return new WaitForSeconds(1);



        managerGo.AddComponent<AudioManager>();

        managerGo.AddComponent<BackpackInfoMangager>();

        managerGo.AddComponent<BoxInfoManager>();

        managerGo.AddComponent<SongDownloadManager>();
        
        ShowLog("InitGameMangers 3");

        yield return new WaitForSeconds(1);




        managerGo.AddComponent<TaskUserManager>();

        managerGo.AddComponent<EmailManager>();

        managerGo.AddComponent<SignInManager>();

        managerGo.AddComponent<DiamondCardManager>();

        managerGo.AddComponent<CommodityManager>();



        ShowLog("InitGameMangers 4");

        yield return new WaitForSeconds(1);

        managerGo.AddComponent<CodeManager>();

        managerGo.AddComponent<LockUserManager>();

        managerGo.AddComponent<ActivityInfoManager>();

        managerGo.AddComponent<LoginLogManager>();

        managerGo.AddComponent<RankManager>();

        ShowLog("InitGameMangers 5");

        yield return new WaitForSeconds(1);

        managerGo.AddComponent<PetInfoManager>();

        managerGo.AddComponent<InstrumentInfoManager>();

        managerGo.AddComponent<FightSongManager>();

        managerGo.AddComponent<AsyncDownloadManager>();

        managerGo.AddComponent<StatusFlagManager>();

        ShowLog("InitGameMangers 6");

        yield return new WaitForSeconds(1);



        managerGo.AddComponent<ShowStatusManager>();

        managerGo.AddComponent<WWWManager>();

        managerGo.AddComponent<ConfigManager>();

        managerGo.AddComponent<ChannelManager>();

        yield return new WaitForSeconds(2);

        managerGo.AddComponent<SongManager>();



        isAddManagersComplete = true;



        ShowLog("InitGameMangers end");

        DontDestroyOnLoad(managerGo);

    }

    #endregion



    /// <summary>

    /// 根据编码生成随机的昵称

    /// </summary>

    /// <returns></returns>

    private string GetRandomNick()
    {
        // Next's upper bound is exclusive, so the three indices fall in 1–49, 1–29 and 1–27.
        System.Random random = new System.Random();
        int randomFir = random.Next(1, 50);
        int randomSec = random.Next(1, 30);
        int randomThird = random.Next(1, 28);



        // Each part is read from the NameRandom config table; for example, indices 7, 12 and 3
        // give First of row 7, then Second of row 12, then Third of row 3, joined with no
        // separator.
        string first = ConfigPool.Instance.GetConfigValue("NameRandom", randomFir.ToString(), "First").ToString();

        string second = ConfigPool.Instance.GetConfigValue("NameRandom", randomSec.ToString(), "Second").ToString();

        string third = ConfigPool.Instance.GetConfigValue("NameRandom", randomThird.ToString(), "Third").ToString();



        string nick = first + second + third;



        Debug.Log("random nick>>>>>" + nick);



        return nick;

    }



    private string toString(object obj)
    {
        // Formats a model as debug JSON for the log lines in FindLockUser.
        return cn.bmob.json.JsonAdapter.JSON.ToDebugJsonString(obj);
    }

    #region 修改用户属性信息

    /// <summary>

    /// 更新用户属性接口（暂时不用-可以使用SaveInfoToServer())

    /// </summary>

    /// <param name="type"></param>

    /// <param name="count"></param>

    /// <returns></returns>

    public bool OnUpdateUserInfo(UserInfoType type, int count,UserInfo.UpdateUserInfoComplete callback = null)

    {

        // Returns false when no user is loaded yet; otherwise the result comes from
        // UserInfo.UpdateUserInfo.
        if (userInfo != null)

        {

            return userInfo.UpdateUserInfo(type, count,callback);

        }



        return false;

    }



    /// <summary>

    /// 修改昵称

    /// </summary>

    /// <param name="nickname"></param>

    public void OnChangeNickName(string nickname)

    {

        // Needs userInfo, which exists only after InitGameData.
        userInfo.OnChangeNickName(nickname);

    }



    /// <summary>

    /// 修改伴奏角色

    /// </summary>

    /// <param name="id"></param>

    public delegate void ChangeRoleDel(int id);
    /// <summary>
    /// Raised with userInfo.roleType once the change completes; the pet and instrument events reuse
    /// this delegate type and pass petId or instrumentId.
    /// </summary>
    public event ChangeRoleDel OnChangeRoleEvent;

    public void ChangeRole(int id)
    {

        userInfo.OnChangeRole(id, OnChangeRoleComplete);
        
    }

    private void OnChangeRoleComplete()
    {
        if (OnChangeRoleEvent != null)
        {
            OnChangeRoleEvent(userInfo.roleType);
        }
    }



    /// <summary>

    /// 修改宠物

    /// </summary>

    public event ChangeRoleDel OnChangePetEvent;
    public void ChanegePet(int id)
    {
        // Ids of zero or below are ignored here and in ChangeInstrument; ChangeRole has no such
        // check.
        if (id <= 0)
        {
            return;
        }

        userInfo.OnChangePet(id, OnChangePetComplete);
    }

    private void OnChangePetComplete()
    {
        if (OnChangePetEvent != null)
        {
            OnChangePetEvent(userInfo.petId);
        }
    }



    /// <summary>

    /// 修改乐器信息

    /// </summary>

    /// <param name="id"></param>

    public event ChangeRoleDel OnChangeInstrumentEvent;
    public void ChangeInstrument(int id)
    {
        if (id <= 0)
        {
            return;
        }


        userInfo.OnChangeInstrument(id, OnChangeInstrumentComplete);


    }

    private void OnChangeInstrumentComplete()
    {

        if (OnChangeInstrumentEvent != null)
        {
            OnChangeInstrumentEvent(userInfo.instrumentId);
        }
    }

    #endregion

    #region 领取等级礼包

    /// <summary>

    /// 获取玩家的礼包

    /// </summary>

    /// <returns></returns>

    public bool OnGetGiftbag(string code)
    {
        bool isNotReach = true;

        Debug.Log("OnGetGiftbag");

        return isNotReach;

    }

    #endregion

    #region  出场时显示动画

    public delegate void GetServerTimeComplete(DateTime time);

    /// <summary>
    /// Requests the server timestamp and parses its formatted datetime. It applies the result
    /// through OnGetServerTimeComplete before calling the optional callback. On failure, the error
    /// is only printed, the callback is not called, and the local clock keeps its previous value.
    /// </summary>
    public void GetServerTime(GetServerTimeComplete callback = null)

    {
        
        bool isget = false;

        DateTime dt = new DateTime(2016, 1, 1);



        

        Bmob.Timestamp((resp, exception) =>

        {

            if (exception != null)

            {

                print("请求失败, 失败原因为： " + exception.Message);

                return;

            }



            print("返回时间戳为： " + resp.timestamp);

            print("返回格式化的日期为： " + resp.datetime);

            dt = AlvadexTool.Util.GetDateTime(resp.datetime);



            OnGetServerTimeComplete(dt);

            if (callback != null)
            {
                callback(dt);
            }
            
            isget = true;
            

        });

    }



    /// <summary>
    /// CancelInvoke clears any earlier UpdateServerTime schedule, so repeated calls never stack
    /// ticks. The clock restarts from the new server time, and the login log is updated outside
    /// admin mode.
    /// </summary>
    private void OnGetServerTimeComplete(DateTime serTime)

    {

        currentServerTime = serTime;      



        CancelInvoke();

        InvokeRepeating("UpdateServerTime", 0, 1);


        if (LoginLogManager.Instance != null && isAdminMode == false)
        {

            LoginLogManager.Instance.UpdateUserLoginLog();

        }

    }



    /// <summary>
    /// InvokeRepeating runs on scaled time, so this clock does not advance while Time.timeScale is
    /// 0.
    /// </summary>
    private void UpdateServerTime()

    {

        currentServerTime = currentServerTime.AddSeconds(1);

    }



    /// <summary>
    /// Calls the named cloud endpoint with no arguments and prints the response or the error.
    /// </summary>
    private void ExeEndPoitLogic(string logicName)

    {

        Debug.Log("ExeEndPoitLogic");

        Dictionary<string, object> kv = new Dictionary<string, object>();



        Bmob.Endpoint<Hashtable>(logicName, (resp, exception) =>

        {

            if (exception != null)

            {

                print("查询失败, 失败原因为： " + exception.Message);

                return;

            }

            print("返回对象为： " + resp);

        });

    }

    #endregion


    #region show log

    /// <summary>
    /// Does nothing unless isShowLog is set; each message is appended to msgLabel on a new line, so
    /// the label accumulates the whole log.
    /// </summary>
    public void ShowLog(string msg)

    {

        if (isShowLog == false)

        {

            return;

        }



        if (msgLabel != null)

        {

            msgLabel.text += "\n" + msg;

        }



        Debug.Log(msg);

    }

    

    /// <summary>
    /// Replaces the warning label's text; the Unity null check skips a missing or destroyed label.
    /// </summary>
    public void ShowWarmMsg(string msg)

    {

        if (warmLabel)

        {

            warmLabel.text = msg;

        }

    }

    #endregion

    #region 单局次数设定

    /// <summary>
    /// Adds count to the stored PlayerPrefs value for the type: a stored coin value of 5 with count
    /// 3 becomes 8, and a negative count subtracts. Types other than physical, coin and diamond are
    /// ignored.
    /// </summary>
    public static void SetUserConsume(UserInfoType type, int count)
    {

        Debug.LogWarning("SetUserConsume>>type:" + type + ",count:" + count);
        switch (type)
        {
            case UserInfoType.physical:
                int phyNum = GetUserConsume(UserInfoType.physical);
                phyNum += count;

                PlayerPrefs.SetInt("physical", phyNum);
                break;
            case UserInfoType.coin:
                int coinNum = GetUserConsume(UserInfoType.coin);
                coinNum += count;
                PlayerPrefs.SetInt("coin", coinNum);
                break;
            case UserInfoType.diamond:
                int diamNum = GetUserConsume(UserInfoType.diamond);
                diamNum += count;
                PlayerPrefs.SetInt("diamond", diamNum);
                break;

        }





    }

    /// <summary>
    /// PlayerPrefs returns 0 for a key never set; other types also return 0.
    /// </summary>
    public static int GetUserConsume(UserInfoType type)
    {

        int ret = 0;
        switch (type)
        {
            case UserInfoType.physical:
                ret = PlayerPrefs.GetInt("physical");
                break;
            case UserInfoType.coin:
                ret = PlayerPrefs.GetInt("coin");
                break;
            case UserInfoType.diamond:
                ret = PlayerPrefs.GetInt("diamond");
                break;

        }
        Debug.Log("GetUserConsume>>type:" + type + ",count:" + ret);
        return ret;

    }

    /// <summary>
    /// Zeroes all three counters; EnterMainScene calls this on a first non-admin login.
    /// </summary>
    public static void ResetConsume()
    {

        Debug.LogWarning("ResetConsume>>>000000000000000000000000000");
        PlayerPrefs.SetInt("physical", 0);
        PlayerPrefs.SetInt("coin", 0);
        PlayerPrefs.SetInt("diamond", 0);
    }

    #endregion

    #region 敏感词文件加载

    /// <summary>
    /// Reads the filterwords text asset from Resources, splits it on commas, trims each word and
    /// appends it. A second call appends the words again, and a trailing comma adds an empty entry.
    /// </summary>
    public void LoadFilterWord()

    {

        TextAsset fdata = Resources.Load("filterwords") as TextAsset;



        if (fdata == null)

        {

            Debug.Log("txt is null");

            return;

        }



        string tempStr = fdata.text;

        string[] words = tempStr.Split(',');



        Debug.Log("LoadFilterWord>>加载敏感字:" + words.Length);

        if (words.Length > 0)

        {

            for (int i = 0; i < words.Length; i++)

            {

				filterWords.Add(words[i].Trim());

            }

        }
    }

    #endregion

    #region 等待遮罩


    /// <summary>
    /// Restores Time.timeScale, then activates an existing WaitMask. If none is found, it
    /// instantiates the prefab under UI Root, resets its local position and scale, and names it
    /// WaitMask so later lookups and HideMask find it. isHaveIcon only hides waitIcon on the
    /// existing-mask path.
    /// </summary>
    public void ShowMask(bool isHaveIcon = true)

    {

        Time.timeScale = 1;

        GameObject go = GameObject.Find("WaitMask");



        if (go != null)

        {

            go.SetActive(true);



            if (!isHaveIcon)

            {

                Transform face = go.transform.Find("waitIcon");



                if (face != null)

                {

                    face.gameObject.SetActive(false);

                }

            }

        }

        else
        {
            GameObject prefab = Resources.Load("Prefabs/MainUI/WaitMask") as GameObject;



            if (prefab != null)

            {

                go = Instantiate(prefab);

                GameObject root = GameObject.Find("UI Root");



                if (go != null)

                {



                    if (root != null)

                    {

                        go.transform.SetParent(root.transform);

                    }



                    go.transform.localPosition = Vector3.zero;

                    go.transform.localScale = Vector3.one;

                    go.name = "WaitMask";

                }

            }

            else
            {
                Debug.Log("ShowMask >> 444");
            }
            

        }

    }



    /// <summary>
    /// Destroys the mask rather than hiding it, so the next ShowMask creates it from the prefab
    /// again.
    /// </summary>
    public void HideMask()

    {

        GameObject go = GameObject.Find("WaitMask");



        if (go != null)

        {

            Debug.Log("HideMask >>> 1111");

            Destroy(go);

        }

    }

    #endregion



    #region 进入游戏首页显示公告



    /// <summary>

    /// 获取当前时间是否可以显示公告

    /// </summary>

    public bool IsShowAbleToday()

    {

        bool ret = false;



        string showInfo = PlayerPrefs.GetString("NoticeShowInfo");



        if (String.IsNullOrEmpty(showInfo))

        {

            Debug.Log("IsShowAbleToday>>NoticeShowInfo is null");

            DateTime curTime = DateTime.Now;

            String dayStr = curTime.ToShortDateString() + "|1";



            PlayerPrefs.SetString("NoticeShowInfo", dayStr);



            ret = true;

        }



        else

        {

            Debug.Log("PlayerPrefs>>showInfo:" + showInfo);



            string day = string.Empty;

            string state = string.Empty;



            string[] strs = showInfo.Split('|');



            if (strs.Length > 0)

            {

                day = strs[0];

                state = strs[1];

            }



            // 当月时间是否一致

            DateTime curTime = DateTime.Now;

            // 获取当日和保存时间是否一致

            if (day.Equals(curTime.ToShortDateString()))

            {

                Debug.Log("day r>>" + day);



                if (state.Equals("1"))

                {

                    Debug.Log("今天还可以显示>>day：" + day + ",state:" + state);

                    ret = true;

                }

                else

                {

                    ret = false;

                    Debug.Log("今天不可以显示>>day：" + day + ",state:" + state);



                }

            }

            else

            {

                Debug.Log("日期不一样可以显示>>day：" + day + ",state:" + state);

                ret = true;

            }



        }





        return ret;

    }



    #endregion



}

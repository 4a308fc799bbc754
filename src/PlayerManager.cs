/*
 * Drives the main screen's player bar. It mirrors nickname, star, stamina, coin and diamond from
 * LoginManager's userInfo, opens the purchase, profile and settings popups, regenerates stamina
 * toward 30, and handles the monthly card's daily diamond claim and today's sign-in flag. Awake
 * runs first: it computes isReceive and yuekaDay, which also sets isYueka, then assigns userInfo,
 * which OnEnable, Update and Start read. Stamina grants go through LoginManager.OnUpdateUserInfo,
 * and the labels follow userInfo's change event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    UserInfo userInfo;

    UILabel physicalNum;
    UIButton physicalBtn;
    UILabel roleCoinNum;
    UIButton coinBtn;
    UILabel roleDiamondNum;
    UIButton diamondBtn;

    GameObject containerBtn;
    UIButton activityBtn;
    UILabel roleStarNum;
    UILabel roleName;
    UIButton headIconBtn;
    UIButton settingBtn;
    UISprite headIcon;

    float timer;

    public List<string> filterWords = new List<string>();

    /// <summary>
    /// Static, so shared by all instances; GetSurplusDay writes isYueka, and yuekaDay holds its
    /// result.
    /// </summary>
    [HideInInspector]
    public static bool isYueka;         //是否领取了月卡
    /// <summary>
    /// Set by GetIsReceivePackage; stays false when no card info exists.
    /// </summary>
    bool isReceive;                     //今天是否已经领取月卡
    [HideInInspector]
    public static int yuekaDay;         //月卡剩余天数
    [HideInInspector]
    public static bool isSign;          //今天是否已经签到了
    /// <summary>
    /// Read every frame in Update to show or hide the container buttons, so setting it anywhere
    /// takes effect on the next frame.
    /// </summary>
    [HideInInspector]
    public static bool isShow = true;      //是否显示主界面小箱子

    #region 初始化数据
    void Awake()
    {
        physicalNum = transform.Find("PhysicalBG/PhysicalNum").GetComponent<UILabel>();
        physicalBtn = transform.Find("PhysicalBG/PhysicalBtn").GetComponent<UIButton>();
        roleCoinNum = transform.Find("CoinBG/CoinNum").GetComponent<UILabel>();
        coinBtn = transform.Find("CoinBG/CoinBtn").GetComponent<UIButton>();
        roleDiamondNum = transform.Find("DiamondBG/DiamondNum").GetComponent<UILabel>();
        diamondBtn = transform.Find("DiamondBG/DiamondBtn").GetComponent<UIButton>();

        containerBtn = transform.Find("ContainerBtn").gameObject;
        activityBtn = transform.Find("ContainerBtn/ActivityBtn").GetComponent<UIButton>();
        roleStarNum = transform.Find("PlayerInfo/RoleStarNum").GetComponent<UILabel>();
        roleName = transform.Find("PlayerInfo/RoleName").GetComponent<UILabel>();
        headIcon = transform.Find("PlayerInfo/RoleHeadBtn/RoleHead").GetComponent<UISprite>();
        headIconBtn = transform.Find("PlayerInfo/RoleHeadBtn").GetComponent<UIButton>();
        settingBtn = transform.Find("SettingBtn").GetComponent<UIButton>();

        // Bound by method name, so the handler names must stay exactly as written.
        EventDelegate eventDelegate = new EventDelegate(this, "OnPhysicalBtnClick");
        physicalBtn.onClick.Add(eventDelegate);
        EventDelegate eventDelegate2 = new EventDelegate(this, "OnCoinBtnClick");
        coinBtn.onClick.Add(eventDelegate2);
        EventDelegate eventDelegate3 = new EventDelegate(this, "OnDiamondBtnClick");
        diamondBtn.onClick.Add(eventDelegate3);

        EventDelegate eventDelegate4 = new EventDelegate(this, "OnheadIconBtnClick");
        headIconBtn.onClick.Add(eventDelegate4);

        EventDelegate eventDelegate5 = new EventDelegate(this, "OnActivityBtnClick");
        activityBtn.onClick.Add(eventDelegate5);
        EventDelegate eventDelegate7 = new EventDelegate(this, "OnSettingBtnClick");
        settingBtn.onClick.Add(eventDelegate7);

        // Order matters: GetSurplusDay sets isYueka, which Start reads. InitUserInfoPanel assigns
        // userInfo before OnEnable dereferences it; Unity calls OnEnable right after Awake.
        GetIsReceivePackage();
        yuekaDay = GetSurplusDay();
        InitUserInfoPanel();
    }

    void Start()
    {
        Debug.Log("isYueka:" + isYueka);
        // The claim is offered only with an active card and a last claim date that differs from
        // today. The amount is row "1", column "Get" of BuyPackage_Base, and the (int) unbox needs
        // the stored value to be a boxed int.
        if (isYueka && isReceive)
        {
            Debug.Log("有没调用返钻界面");
            UIManagers.Instance.OpenUI(UIType.ReceivePackage);
            int diamond = (int)ConfigPool.Instance.GetConfigValue("BuyPackage_Base", "1", "Get");
            UIManagers.Instance.OpenUI_ReceivePackage("月卡返钻", "您购买的月卡返钻喽！确定领取吧", UserInfoType.diamond, diamond);
            DateTime today = LoginManager.Instance.currentServerTime;
            DiamondCardManager.Instance.GetCardDiamond(today, GetSurplusDay());
        }
        //显示当前选中角色头想
        OnChangeRole(LoginManager.Instance.userInfo.roleType);
        //判断当前角色是否签到
        isSign = TadayIsSign();
    }

    void Update()
    {
        // Regeneration runs only below 30. Every 360 unscaled seconds adds one point, records the
        // gain through UpdateGetPhysic and restarts the count. Unscaled time keeps it counting
        // when Time.timeScale is 0.
        if (userInfo.physical < 30)
        {
            timer += Time.unscaledDeltaTime;
            if (timer >= 360f)          //6分钟
            {
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, 1);
                SignInManager.Instance.UpdateGetPhysic();
                timer = 0;
            }
        }

        if (isShow)
        {
            containerBtn.SetActive(true);
            return;
        }
        else
        {
            containerBtn.SetActive(false);
            return;
        }
    }
    #endregion

    #region UI更新维护
    void OnEnable()
    {
        // Subscribed before the early return, so OnDisable's unsubscribe always has a matching
        // subscription.
        LoginManager.Instance.OnChangeRoleEvent += OnChangeRole;
        if (userInfo.physical >= 30)
        {
            return;
        }
        // Catch-up on enable. With no sign-in info, or a last gain on a different day, stamina is
        // filled straight to 30.
        int add = 30 - userInfo.physical;
        if (SignInManager.Instance.signInInfo == null)
        {
            LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, add);
        }
        else
        {
            DateTime lastGetPhysicTime = SignInManager.Instance.signInInfo.lastGetPhysicTime;
            DateTime lastTime = TimeUtil.GetTimeTest(lastGetPhysicTime);
            DateTime currentTime = LoginManager.Instance.currentServerTime;
            DateTime todayTime = TimeUtil.GetTimeTest(currentTime);
            if (lastTime == todayTime)                          //同一天
            {
                // Both tick counts become TimeSpans and Duration makes the gap non-negative; only
                // Hours and Minutes are summed, giving minutes within a day. Example: stamina 20
                // gives add 10 and maxTime 60. A 45-minute gap grants 45 / 6 = 7 points and puts
                // 45 % 6 = 3 into timer; a 70-minute gap grants the full 10.
                TimeSpan lastTimeSpan = new TimeSpan(lastGetPhysicTime.Ticks);
                TimeSpan todayTimeSpan = new TimeSpan(currentTime.Ticks);
                TimeSpan difference = lastTimeSpan.Subtract(todayTimeSpan).Duration();
                int physicTime = difference.Hours * 60 + difference.Minutes;   //时间差
                int maxTime = (30 - userInfo.physical) * 6;
                if (physicTime >= maxTime)     //30体力
                {
                    LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, add);
                }
                else                            //小于30体力
                {
                    int getPhysicNum = physicTime / 6;
                    timer = physicTime % 6;
                    LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, getPhysicNum);
                    SignInManager.Instance.UpdateGetPhysic();
                }
            }
            else                                         //不是同一天
            {
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, add);
            }
        }
    }

    public void OnDisable()
    {
        // Pairs with the subscription made in OnEnable.
        LoginManager.Instance.OnChangeRoleEvent -= OnChangeRole;
    }

    public void OnChangeRole(int id)
    {
        // Takes the role type from LoginManager's userInfo and looks up its Headicon column in the
        // "rolein" table.
        int type = LoginManager.Instance.userInfo.roleType;
        string roleHeadicon = string.Empty;
        roleHeadicon = ConfigPool.Instance.GetConfigValue("rolein", type.ToString(), "Headicon").ToString();
        ChangeHeadIcon(roleHeadicon);
    }
    #endregion

    #region 玩家信息显示
    void InitUserInfoPanel()
    {
        // With LoginManager present, userInfo is its shared object and the panel follows that
        // object's change event; unsubscribing first keeps repeated calls from adding the handler
        // twice. Without it, a new UserInfo with fixed values is created once and shown.
        if (LoginManager.Instance)
        {
            userInfo = LoginManager.Instance.userInfo;
            if (userInfo != null)
            {
                userInfo.OnUserInfoChangeEvent -= OnUserInfoChange;
                userInfo.OnUserInfoChangeEvent += OnUserInfoChange;
                roleName.text = userInfo.nickName;
                roleStarNum.text = userInfo.star.ToString();
                physicalNum.text = userInfo.physical.ToString();
                roleCoinNum.text = userInfo.coin.ToString();
                roleDiamondNum.text = userInfo.diamond.ToString();
            }
        }
        else
        {
            if (userInfo == null)
            {
                userInfo = new UserInfo();
                userInfo.nickName = "小小然士大夫的的";
                userInfo.star = 10;
                userInfo.vipLevel = 1;
                userInfo.physical = 10;
                userInfo.coin = 100;
                userInfo.diamond = 200;

                userInfo.OnUserInfoChangeEvent -= OnUserInfoChange;
                userInfo.OnUserInfoChangeEvent += OnUserInfoChange;
            }

            roleName.text = userInfo.nickName;
            roleStarNum.text = userInfo.star.ToString();
            physicalNum.text = userInfo.physical.ToString();
            roleCoinNum.text = userInfo.coin.ToString();
            roleDiamondNum.text = userInfo.diamond.ToString();
        }
    }

    void OnUserInfoChange(UserInfoType type)
    {
        // Each field type refreshes only its own label, guarded against a missing label. vip only
        // logs, and All or any other value refreshes every label.
        switch (type)
        {
            case UserInfoType.nick:
                Debug.Log("OnUserInfoChange>>nick:" + userInfo.nickName);
                if (roleName != null)
                {
                    roleName.text = userInfo.nickName;
                }
                break;
            case UserInfoType.star:
                Debug.Log("OnUserInfoChange>>star:" + userInfo.star);
                if (roleStarNum != null)
                {
                    roleStarNum.text = userInfo.star.ToString();
                }
                break;
            case UserInfoType.vip:
                Debug.Log("OnUserInfoChange>>vip:" + userInfo.vipLevel);
                break;
            case UserInfoType.physical:
                Debug.Log("OnUserInfoChange>>physical:" + userInfo.physical);
                if (physicalNum != null)
                {
                    physicalNum.text = userInfo.physical.ToString();
                }
                break;
            case UserInfoType.coin:
                Debug.Log("OnUserInfoChange>>coin:" + userInfo.coin);
                if (roleCoinNum != null)
                {
                    roleCoinNum.text = userInfo.coin.ToString();
                }
                break;
            case UserInfoType.diamond:
                Debug.Log("OnUserInfoChange>>diamond:" + userInfo.diamond);
                if (roleDiamondNum != null)
                {
                    roleDiamondNum.text = userInfo.diamond.ToString();
                }
                break;
            case UserInfoType.All:
                UpdateUserInfoPanel();
                break;
            default:
                UpdateUserInfoPanel();
                break;
        }
    }

    public void UpdateUserInfoPanel()
    {
        // Unity objects test false when null or destroyed, so labels already torn down are
        // skipped.
        if (roleName)
        {
            roleName.text = userInfo.nickName;
        }

        if (roleStarNum)
        {
            roleStarNum.text = userInfo.star.ToString();
        }

        if (physicalNum)
        {
            physicalNum.text = userInfo.physical.ToString();
        }

        if (roleCoinNum)
        {
            roleCoinNum.text = userInfo.coin.ToString();
        }

        if (roleDiamondNum)
        {
            roleDiamondNum.text = userInfo.diamond.ToString();
        }
    }
    #endregion

    #region 获得体力金币钻石面板
    void OnPhysicalBtnClick()
    {
        //购买体力面板提示
        UIManagers.Instance.OpenUI(UIType.BuyPhysicalPopup);
    }

    void OnCoinBtnClick()
    {
        //购买金币面板提示
        UIManagers.Instance.OpenUI(UIType.BuyCoinPopup);
    }

    void OnDiamondBtnClick()
    {
        //购买钻石面板提示
        UIManagers.Instance.OpenUI(UIType.BuyDiamondPopup);

    }

    void OnheadIconBtnClick()
    {
        UIManagers.Instance.OpenUI(UIType.UserCenterPanel);
    }

    void OnSettingBtnClick()
    {
        UIManagers.Instance.OpenUI(UIType.SettingPanel);
    }

    void OnActivityBtnClick()
    {
        UIManagers.Instance.OpenUI(UIType.ActivityPopup);
    }
    #endregion

    #region 更换角色
    public void ChangeHeadIcon(string icon)
    {
        // A null or empty name falls back to "Headicon_bodi"; with no headIcon sprite nothing
        // changes.
        if (string.IsNullOrEmpty(icon))
        {
            icon = "Headicon_bodi";
        }
        if (headIcon != null)
        {
            headIcon.spriteName = icon;
        }
    }
    #endregion

    #region 钻石月卡
    /// <summary>
    /// Returns whole days between today and the card's endDate, both passed through
    /// TimeUtil.GetTimeTest. Duration makes the gap non-negative, and the int cast drops the
    /// fraction, so 2.9 days gives 2. With no card info or a dayGet of 0 it returns 0 and leaves
    /// isYueka unchanged. Static, so it can be called without an instance.
    /// </summary>
    public static int GetSurplusDay()
    {
        if (DiamondCardManager.Instance.monthCardInfo == null || DiamondCardManager.Instance.monthCardInfo.dayGet == 0)
        {
            return 0;
        }

        DateTime buyDate = DiamondCardManager.Instance.monthCardInfo.endDate;
        DateTime buyTime = TimeUtil.GetTimeTest(buyDate);
        DateTime lastTime = LoginManager.Instance.currentServerTime;
        DateTime todayTime = TimeUtil.GetTimeTest(lastTime);
        TimeSpan difference = todayTime.Subtract(buyTime).Duration();
        int apartDay = (int)difference.TotalDays;                       //月卡领取剩余天数
        if (apartDay < 0)
        {
            isYueka = false;
        }
        else
        {
            isYueka = true;
        }
        return apartDay;
    }

    /// <summary>
    /// 获得今天是否已经领取月卡
    /// </summary>
    void GetIsReceivePackage()
    {
        // No card info leaves isReceive at its default false, so Start offers no claim.
        if (DiamondCardManager.Instance.monthCardInfo == null)
            return;
        DateTime lastDate = DiamondCardManager.Instance.monthCardInfo.lastGetDate;
        DateTime lastTime = TimeUtil.GetTimeTest(lastDate);
        DateTime lastTime1 = LoginManager.Instance.currentServerTime;
        DateTime todayTime = TimeUtil.GetTimeTest(lastTime1);
        // A claim date that normalizes to today means already claimed; any other date allows a
        // claim.
        if (lastTime == todayTime)
        {
            Debug.Log("不可以领取哟");
            isReceive = false;
            return;
        }
        else
        {
            Debug.Log("可以领取哟");
            isReceive = true;
            return;
        }
    }
    #endregion

    #region 领取体力
    private bool TadayIsSign()
    {
        // No sign-in info counts as not signed. Otherwise the player has signed today when
        // signLastTime normalizes to the same date as the server time.
        if (SignInManager.Instance.signInInfo == null)
            return false;
        DateTime signDate = SignInManager.Instance.signInInfo.signLastTime;
        DateTime signTime = TimeUtil.GetTimeTest(signDate);
        DateTime lastTime1 = LoginManager.Instance.currentServerTime;
        DateTime todayTime = TimeUtil.GetTimeTest(lastTime1);
        if (signTime == todayTime)
        {
            Debug.Log("今天已经签到了，今天已经签到了！>>>>>>>>>>>>>今天已经签到了，今天已经签到了！");
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

}

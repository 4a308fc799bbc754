/*
 * Forwards game analytics to the TalkingData GA SDK through a singleton that persists across
 * scenes. Awake publishes Instance, starts the SDK session and keeps the object alive across scene
 * loads. The session end is reported on Android Escape or Home presses and when the object is
 * destroyed. The account methods store accoutId, which SetScorePlus reuses to update the account
 * level. OnBegin records levelId so that a later OnFailed can name the mission, so those two calls
 * must come in that order. The currency, item, mission and ad helpers turn enum values into fixed
 * Chinese label strings before passing them to the SDK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏内埋点统计
/// </summary>
public class Engin_TalkingDataGA : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so it is null before any instance has awakened, and it points at the most
    /// recently awakened instance if several exist.
    /// </summary>
    public static Engin_TalkingDataGA Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// TD埋点AppId
    /// </summary>
    private string AppId = "YOUR_TALKINGDATA_APP_ID";

    /// <summary>
    /// 账号id
    /// </summary>
    string accoutId;
    /// <summary>
    /// 账号名称
    /// </summary>
    string accountName;

    /// <summary>
    /// 歌曲id
    /// </summary>
    [HideInInspector]
    public string levelId;

    private void Awake()
    {
        Instance = this;

        // Enum.GetName turns the enum member into its name text, so the session starts with the
        // payment-type string "MG".
        string paymentType = Enum.GetName(typeof(ENGIN_PAYMENT_TYPE), ENGIN_PAYMENT_TYPE.MG);
        TalkingDataGA.OnStart(AppId, paymentType);

        // Keeping the object across scene loads keeps Instance valid. It also defers OnDestroy,
        // and with it the session-end call, until the object itself is destroyed.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 如果有退出事件发生，需要调用TalkingDataGA.OnEnd()方法。
    /// </summary>
    private void Update()
    {
        // Only Android key presses are checked; on other platforms the session end is reported
        // solely from OnDestroy.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                TalkingDataGA.OnEnd();
            }
            else if (Input.GetKeyDown(KeyCode.Home))
            {
                TalkingDataGA.OnEnd();
            }
        }
    }

    public void OnDestroy()
    {
        TalkingDataGA.OnEnd();
    }

    /// <summary>
    /// 登陆成功设置账号信息
    /// </summary>
    /// <param name="_accoutId">账号id</param>
    /// <param name="_accountName">账号名称</param>
    public void SetRegisterAccount(string _accoutId, string _accountName)
    {
        if (accoutId == null)
        {
            accoutId = TalkingDataGA.GetDeviceId();
        }
        accoutId = _accoutId;
        accountName = _accountName;

        // The account is registered as anonymous at level 0. SetScorePlus later overwrites that
        // level using the same stored id.
        TDGAAccount account = TDGAAccount.SetAccount(accoutId);

        account.SetAccountType(AccountType.ANONYMOUS);
        account.SetAccountName(accountName);
        account.SetLevel(0);
    }

    /// <summary>
    /// 设置统计的游戏分数
    /// </summary>
    /// <param name="score">分数</param>
    public void SetScorePlus(int score)
    {
        int _score = score;
        // Scores are capped at 999 before being stored as the account level: 1500 becomes 999, 998
        // passes unchanged, and negative values also pass through.
        if (score >= 999)
        {
            _score = 999;
        }

        // Depends on accoutId having been set first by SetRegisterAccount or onEnterStartScene.
        TDGAAccount account = TDGAAccount.SetAccount(accoutId);
        account.SetLevel(_score);
    }

    /// <summary>
    /// Updates the stored id and name and re-registers the account, leaving its type and level
    /// untouched.
    /// </summary>
    public void onEnterStartScene(string _accoutId, string _accountName)
    {
        accoutId = _accoutId;
        accountName = _accountName;

        TDGAAccount account = TDGAAccount.SetAccount(accoutId);
        account.SetAccountName(accountName);
    }


    #region 充值统计
    /// <summary>
    /// 充值报备
    /// </summary>
    /// <param name="orderId">订单号</param>
    /// <param name="iapId">充值包id</param>
    /// <param name="currencyAmount">充值金额</param>
    /// <param name="currencyType">货币类型:人民币CNY</param>
    /// <param name="virtualCurrencyAmount">获得虚拟币数量</param>
    /// <param name="paymentType">充值类型</param>
    public void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, ENGIN_PAYMENT_TYPE paymentType)
    {
        // The payment type is reported by its enum member name, the same conversion Awake uses.
        string _paymentType = Enum.GetName(typeof(ENGIN_PAYMENT_TYPE), paymentType);
        TDGAVirtualCurrency.OnChargeRequest(orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, _paymentType);
    }

    /// <summary>
    /// 充值成功
    /// </summary>
    /// <param name="orderId">订单号，最大长度为 50 字符</param>
    public void OnChargeSuccess(string orderId)
    {
        TDGAVirtualCurrency.OnChargeSuccess(orderId);
    }
    #endregion

    #region 钻石途径统计
    /// <summary>
    /// 游戏内获取钻石
    /// </summary>
    /// <param name="virtualCurrencyAmount">获取数量</param>
    /// <param name="_type">获取途径</param>
    public void OnGetInventedBi(double virtualCurrencyAmount, GetInventedBi_Type _type)
    {
        // Enum values without a case leave the reason as an empty string, and that empty reason is
        // still reported.
        string reason = string.Empty;
        switch (_type)
        {
            case GetInventedBi_Type.TaskGet:
                reason = "钻石获取：新手任务";
            break;
            case GetInventedBi_Type.VideoGet:
                reason = "钻石获取：视频广告";
            break;
            case GetInventedBi_Type.ActivityGet:
                reason = "钻石获取：活动领取";
            break;
            case GetInventedBi_Type.DownSongGet:
                reason = "钻石获取：下歌送钻";
            break;
            case GetInventedBi_Type.BuyGet:
                reason = "钻石获取：购买钻石";
            break;
            case GetInventedBi_Type.CardGet:
                reason = "钻石获取：月卡送钻";
            break;
            case GetInventedBi_Type.FightSongGet:
                reason = "钻石获取：斗歌产出";
            break;
        }
        TDGAVirtualCurrency.OnReward(virtualCurrencyAmount, reason);
    }
    #endregion

    #region 游戏内消耗统计
    /// <summary>
    /// 关于钻石的消耗统计
    /// </summary>
    /// <param name="_type">消耗类型</param>
    /// <param name="_itemNum">消耗数量</param>
    /// <param name="_priceInVirtualCurrency">该类型的价格</param>
    public void OnUseInventedBi(UseInventedBi_Type _type, int _itemNum, double _priceInVirtualCurrency)
    {
        // As in OnGetInventedBi, a type without a case is reported with an empty label; the label
        // also serves as the SDK item id.
        string itemID = string.Empty;

        switch (_type)
        {
            case UseInventedBi_Type.BuyPhysical:
                itemID = "钻石消耗：购买体力";
                break;

            case UseInventedBi_Type.BuyGold:
                itemID = "钻石消耗：购买金币";
                break;

            case UseInventedBi_Type.LockSong:
                itemID = "钻石消耗：解锁歌曲";
                break;

            case UseInventedBi_Type.Revive:
                itemID = "钻石消耗：战斗复活";
                break;

            case UseInventedBi_Type.BuyProp:
                itemID = "钻石消耗：购买道具";
                break;
        }

        TDGAItem.OnPurchase(itemID, _itemNum, _priceInVirtualCurrency);
    }
    #endregion

    #region 消耗虚拟币统计
    /// <summary>
    /// 这个方法在玩家有消耗虚拟币的行为时调用。这里特指钻石为虚拟货币，
    /// 无论是使用钻石消耗还是用人民币兑换游戏货币或道具的形式，都需要调用此方法。
    /// </summary>
    /// <param name="item">消耗的物体类型</param>
    /// <param name="itemNumber">消耗物体数量</param>
    public void OnUse(string item, int itemNumber)
    {
        TDGAItem.OnUse(item, itemNumber);
    }
    #endregion

    #region 游戏任务统计(关卡统计)
    /// <summary>
    /// 关卡开始
    /// </summary>
    /// <param name="missionId">关卡id</param>
    public void OnBegin(string missionId)
    {
        // Stored so that OnFailed, which receives only a cause, can report against the same
        // mission.
        levelId = missionId;

        TDGAMission.OnBegin(levelId);
    }

    /// <summary>
    /// 关卡完成
    /// </summary>
    /// <param name="missionId">关卡id</param>
    public void OnCompleted(string missionId)
    {
        // Reports the id passed in rather than levelId, so it need not match the last OnBegin.
        TDGAMission.OnCompleted(missionId);
    }

    /// <summary>
    /// 关卡失败
    /// </summary>
    /// <param name="failedCause">关卡失败原因</param>
    public void OnFailed(string failedCause)
    {
        // Uses levelId from the most recent OnBegin; if OnBegin has not run, the field is still
        // unset.
        TDGAMission.OnFailed(levelId, failedCause);
    }
    #endregion

    #region 广告埋点接入

    /// <summary>
    /// 广告数据统计
    /// </summary>
    /// <param name="_type">广告类型</param>
    /// <param name="_count">播放次数</param>
    public void SetGuangGao(GuangGao_Type _type, int _count = 1)
    {
        // The timestamp comes from LoginManager's server time and is formatted by
        // DateTime.ToString with the current culture, so its text layout depends on the device
        // locale.
        DateTime time = LoginManager.Instance.currentServerTime;
        string now = time.ToString();

        string action = string.Empty;
        switch (_type)
        {
            case GuangGao_Type.Diamonds:
                action = "广告：送钻石";
                break;
            case GuangGao_Type.Revive:
                action = "广告：战斗复活";
                break;
        }

        // Time, Count and Action are sent as the custom event's parameters; an ad type without a
        // case gives an empty Action.
        Dictionary<string, object> guangGao = new Dictionary<string, object>();
        guangGao.Add("Time", now);
        guangGao.Add("Count", _count);
        guangGao.Add("Action", action);

        TalkingDataGA.OnEvent("广告接入", guangGao);
    }
    #endregion
}

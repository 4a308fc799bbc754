/*
 * Static lookup tables for purchasable gift items, keyed by item id. Each of the same four ids has
 * a grant handler, a charging-point code and a popup id. Each handler takes a callback to run once
 * its grant is done. Most queue inventory changes on InventoryTransfer and call Execute; MonthCard
 * instead writes a new month-card record to the cloud and runs the callback when that update
 * completes.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class InventoryData
{
    /// <summary>
    /// Item id to the handler that grants the purchased gift; the handler's argument is the
    /// callback to run afterwards.
    /// </summary>
    public static Dictionary<int, Callback<Callback>> SpecialInventoryHandle;
    public static Dictionary<int, string> ChargingPoint;
    public static Dictionary<int, int> PopupId;

    private const string Giftconfigname = "BuyPackage_Base";
    static InventoryData()
    {
        ChargingPoint = new Dictionary<int, string>();
        SpecialInventoryHandle = new Dictionary<int, Callback<Callback>>();
        SpecialInventoryHandle.Add(304004,MonthCard);
        SpecialInventoryHandle.Add(304003,KeyGift);
        SpecialInventoryHandle.Add(304001,BodiGrowGift);
        SpecialInventoryHandle.Add(304002,GrowFund);

        ChargingPoint = new Dictionary<int, string>();
        ChargingPoint.Add(304001,"006");
        ChargingPoint.Add(304002,"007");
        ChargingPoint.Add(304003,"005");
        ChargingPoint.Add(304004, "004");
        PopupId = new Dictionary<int, int>();
        PopupId.Add(304001,6);
        PopupId.Add(304002,7);
        PopupId.Add(304003,5);
        PopupId.Add(304004,4);
    }

    /// <summary>
    /// Grants or extends the diamond month card by the DiamondGetDay days set in row 1 of the gift
    /// config. An existing card keeps its last collection date, and its end date and dayGet are
    /// pushed forward by that many days. A new card starts now, shows the receive-package window
    /// with the configured diamond amount, and ends dayNum - 1 days after today, so 30 days give an
    /// end date 29 days ahead and a dayGet of 29. The screen mask stays up until the cloud update
    /// completes, where the callback runs and the mask is hidden.
    /// </summary>
    private static void MonthCard(Callback callback)
    {
        LoginManager.Instance.ShowMask(true);
        int dayNum = (int)ConfigPool.Instance.GetConfigValue(Giftconfigname, 1.ToString(), "DiamondGetDay");

        DiamondMonthCardInfo newInfo = new DiamondMonthCardInfo();
        newInfo.startDate = LoginManager.Instance.currentServerTime;
        if (DiamondCardManager.Instance.monthCardInfo != null)
        {
            DateTime endDate = DiamondCardManager.Instance.monthCardInfo.endDate;
            newInfo.dayGet = DiamondCardManager.Instance.monthCardInfo.dayGet + dayNum;
            newInfo.endDate = endDate.AddDays(dayNum);
            UnityEngine.Debug.LogError("dayNum: " + dayNum + ", DiamondCardManager dayGet:" + DiamondCardManager.Instance.monthCardInfo.dayGet);
            newInfo.lastGetDate = DiamondCardManager.Instance.monthCardInfo.lastGetDate;
            PlayerManager.yuekaDay += dayNum;
        }
        else
        {
            newInfo.lastGetDate = LoginManager.Instance.currentServerTime;
            newInfo.endDate = LoginManager.Instance.currentServerTime.AddDays(dayNum - 1);
            newInfo.dayGet = dayNum;
            UIManagers.Instance.OpenUI(UIType.ReceivePackage);
            int _getnum = (int)ConfigPool.Instance.GetConfigValue(Giftconfigname, 1.ToString(), "Get");
            UIManagers.Instance.OpenUI_ReceivePackage("月卡返钻", "您购买的月卡返钻喽！确定领取吧", UserInfoType.diamond, _getnum);
            newInfo.dayGet = dayNum - 1;
            PlayerManager.yuekaDay += dayNum-1;
        }
        DiamondCardManager.Instance.UpdateDiamondMonthCardCloud(newInfo, () =>
        {
            callback();
            LoginManager.Instance.HideMask();
        });
        UnityEngine.Debug.LogError(newInfo.startDate);
        UnityEngine.Debug.LogError(newInfo.endDate);
        UnityEngine.Debug.LogError(newInfo.dayGet);

        PlayerManager.isYueka = true;
        PopupText._instance.InstanceText("月卡购买成功");
        UnityEngine.Debug.Log("成功购买月卡礼包");
    }

    private static void KeyGift(Callback callback)
    {
        //301001 301002 301003 每种各得10个	
        InventoryTransfer.Instance.AddIdWithCount(301001,10,false);
        InventoryTransfer.Instance.AddIdWithCount(301002, 10,false);
        InventoryTransfer.Instance.AddIdWithCount(301003, 10,false);
        InventoryTransfer.Instance.AddCallback(callback);
        InventoryTransfer.Instance.Execute(false);
        PopupText._instance.InstanceText("钥匙礼包购买成功");
    }

    private static void BodiGrowGift(Callback callback)
    {
        //get道具id：304001，数量：1
        //获得金币×100000，道具（201001，数量15）
        InventoryTransfer.Instance.AddIdWithCount(304001,1,false);
        InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.CoinId, 100000, false);
        InventoryTransfer.Instance.AddIdWithCount(201001, 15, false);
        InventoryTransfer.Instance.AddCallback(callback);
        InventoryTransfer.Instance.Execute(false);
        // Fills the $1 and $2 placeholders of language row 14 with the coin and item amounts just
        // granted.
        string text = ConfigPool.Instance.GetConfigValue("LanguageConfig", 14.ToString(), "value").ToString();
        text = text.Replace("$1", 100000.ToString());
        text = text.Replace("$2", 15.ToString());
        PopupText._instance.InstanceText(text);
        UnityEngine.Debug.Log("成功购买波弟成长大礼包");
    }

    /// <summary>
    /// Grants the fund item and, when GetCurFund returns a positive amount, that many diamonds. The
    /// callback is queued only in that case, while Execute runs either way.
    /// </summary>
    private static void GrowFund(Callback callback)
    {
        InventoryTransfer.Instance.AddIdWithCount(304002, 1, false);
        int curNum = GiftActivity.Instance.GetCurFund();
        if (curNum > 0)
        {
            InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.DiaId, curNum, false);
            InventoryTransfer.Instance.AddCallback(callback);
            PopupText._instance.InstanceText("成长基金返钻" + curNum);
        }
        InventoryTransfer.Instance.Execute(false);
        string text = ConfigPool.Instance.GetConfigValue("LanguageConfig", 16.ToString(), "value").ToString();
        UnityEngine.Debug.Log("成功购买加成基金礼包");
    }

}

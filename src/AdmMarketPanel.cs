/*
 * Admin tool that pushes commodity and market entries from the local config tables to cloud
 * storage through CommodityManager. It also deletes the entries CommodityManager currently holds.
 * Each operation runs as a coroutine that issues one cloud request per entry and waits 0.3 seconds
 * between requests. Callbacks count successes in per-operation fields and log a completion line
 * when a count reaches the coroutine's expected total. The public On* methods start the
 * coroutines; the delete methods first copy the current dictionary keys into a list for the
 * coroutine to walk.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Globalization;

public class AdmMarketPanel : MonoBehaviour
{
    /// <summary>
    /// Table names passed to ConfigPool. Each table's keys are string ids that must parse as ints,
    /// or int.Parse throws in the update coroutines.
    /// </summary>
    public const string CommodityConfigName = "Commodity";
    public const string MarketConfigName = "Market";

    /// <summary>
    /// Not looked up anywhere in this class. While it is null, ShowMessage drops every message,
    /// including its Debug.Log copy.
    /// </summary>
    public UITextList logTextList;

    /// <summary>
    /// Expected totals are set at the start of each coroutine, while the success counters are only
    /// ever incremented by the callbacks.
    /// </summary>
    private int commondityTotalCount = 0;
    private int commondityUpdatedCount = 0;
    private int commondityDeletedCount = 0;

    private int marketTotalCount = 0;
    private int marketUpdatedCount = 0;
    private int marketDeletedCount = 0;

    private int userBuyTotalCount = 0;
    private int userBuyDeletedCount = 0;

    /// <summary>
    /// Key snapshots taken at click time, so a delete coroutine walks its own list rather than the
    /// manager's dictionary while delete requests are in flight.
    /// </summary>
    private List<int> commondityIdsList = new List<int>();

    private List<int> marketIdsList = new List<int>();

    private List<int> userBuyIdsList = new List<int>();
    
    private void Start()
    {       
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            
        }
    }

    #region commondity
    public void OnUpdateCommondity()
    {
        Debug.LogError("OnUpdateCommondity");
        StartCoroutine(UpdateCommondity());
    }

    public void OnDeleteCommondity()
    {
        commondityIdsList.Clear();
        foreach (KeyValuePair<int, CommodityInfo> kvp in CommodityManager.Instance.CommodityDict)
        {
            if (!commondityIdsList.Contains(kvp.Key))
            {
                commondityIdsList.Add(kvp.Key);
            }
        }
        Debug.LogError("commondityIdsList count=" + commondityIdsList.Count);
        StartCoroutine(DeleteCommondity());
    }

    #endregion

    #region market

    public void OnUpdateMarket()
    {
        StartCoroutine(UpdateMarket());
    }

    public void OnDeleteMarket()
    {
        marketIdsList.Clear();

        foreach (KeyValuePair<int, MarketInfo> kvp in CommodityManager.Instance.MarketDict)
        {
            if (!marketIdsList.Contains(kvp.Key))
            {
                marketIdsList.Add(kvp.Key);
            }
        }

        StartCoroutine(DeleteMarket());
    }

    #endregion

    #region userbuy

    public void OnDeleteUserBuy()
    {

    }
    #endregion

    #region msg
    public void OnClearLogBtnClick()
    {
        ClearMsg();
    }

    void ShowMessage(string msg)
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

    #region commondity

    /// <summary>
    /// Sends every commodity config entry that CommodityManager does not already hold. The expected
    /// total is config rows minus held entries: with 40 rows and 30 held, 10 successes are awaited
    /// before "update complete." is logged. A send is followed by a 0.3-second wait, so 10 sends
    /// take about 3 seconds, and their callbacks may arrive at any point.
    /// </summary>
    IEnumerator UpdateCommondity()
    {
        JsonData roleData = ConfigPool.Instance.GetConfigByName(CommodityConfigName);
        commondityTotalCount = roleData.Keys.Count - CommodityManager.Instance.CommodityDict.Count;
        ShowMessage(commondityTotalCount + " commondity need to update.");

        foreach (string key in roleData.Keys)
        {
            int id = int.Parse(key);

            if (CommodityManager.Instance.GetCommodityInfo(id) != null)
            {
                ShowMessage(id + " is existed.");
                continue;
            }

            // Rows with no PropID value are skipped without a log line.
            if (ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "PropID") == null)
            {
                continue;
            }

            // Each column is fetched with its own GetConfigValue call. A null in any column after
            // PropID makes ToString throw, and a non-numeric value makes int.Parse throw; either
            // ends the coroutine, leaving later rows unsent.
            int propID = int.Parse(ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "PropID").ToString());
            int amount = int.Parse(ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "Amount").ToString());
            int moreIn = int.Parse(ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "MoreIn").ToString());
            int currency = int.Parse(ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "Currency").ToString());
            int cost = int.Parse(ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "Cost").ToString());
            string propName = ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "PropName").ToString();
            string text = ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "text").ToString();
            string privilege = ConfigPool.Instance.GetConfigValue(CommodityConfigName, id.ToString(), "Privilege").ToString();

            CommodityInfo cinfo = new CommodityInfo();
            cinfo.cargoId = id;
            cinfo.propId = propID;
            cinfo.amount = amount;
            cinfo.moreIn = moreIn;
            cinfo.currency = currency;
            cinfo.cost = cost;
            cinfo.propName = propName;
            cinfo.text = text;
            cinfo.privilege = privilege;

            ShowMessage("updating cargoId=" + id);
            CommodityManager.Instance.AddCommodityInfoCloud(cinfo, OnUpdateCommondityCallback);

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// A code of 0 or above counts as success. -3 is logged as an existing entry and any other
    /// negative code as a failure, and neither changes the counter. Completion is reported only
    /// when the success count equals the total exactly.
    /// </summary>
    void OnUpdateCommondityCallback(int code, CommodityInfo info)
    {
        if (code >= 0)
        {
            commondityUpdatedCount++;
            ShowMessage("update index= " + commondityUpdatedCount + ",cargoId=" + info.cargoId + " record success");
            if (commondityTotalCount == commondityUpdatedCount)
            {
                ShowMessage("update complete.");
            }
        }
        else if (code == -3)
        {
            ShowMessage("commodity existed, cargoId=" + info.cargoId);
        }
        else
        {
            ShowMessage("commodity fail, cargoId=" + info.cargoId);
        }
    }

    /// <summary>
    /// Deletes each snapshot id the manager still holds, waiting 0.3 seconds per id even when the
    /// id is no longer found. The total is the dictionary size when the coroutine starts.
    /// </summary>
    IEnumerator DeleteCommondity()
    {
        commondityTotalCount = CommodityManager.Instance.CommodityDict.Count;
        ShowMessage("Delete Commondity ,total count: " + commondityTotalCount);

        foreach (int key in commondityIdsList)
        {
            CommodityInfo info = CommodityManager.Instance.GetCommodityInfo(key);
            if (info != null)
            {
                ShowMessage("deleting id " + key + " ");
                CommodityManager.Instance.DeleteCommodityInfoCloud(info, OnDeleteCommondityCallback);
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Only successes are counted and logged; a negative code produces no message.
    /// </summary>
    void OnDeleteCommondityCallback(int code, int id)
    {
        if (code >= 0)
        {
            commondityDeletedCount++;
            ShowMessage("delete index " + commondityDeletedCount + ", id=" + id + "  success");
            if (commondityTotalCount == commondityDeletedCount)
            {
                ShowMessage("delete complete.");
            }
        }
    }

    #endregion

    #region market

    /// <summary>
    /// Same flow as the commodity update, applied to the market table. There is no skip for a
    /// missing column here. Discount goes through float.Parse with the current culture, while the
    /// two times go through GetDateTime.
    /// </summary>
    IEnumerator UpdateMarket()
    {
        JsonData roleData = ConfigPool.Instance.GetConfigByName(MarketConfigName);
        marketTotalCount = roleData.Keys.Count - CommodityManager.Instance.MarketDict.Count;
        ShowMessage(marketTotalCount + " market items need to update.");

        foreach (string key in roleData.Keys)
        {
            int id = int.Parse(key);
            if (CommodityManager.Instance.GetMarketInfo(id) != null)
            {
                ShowMessage(id + " is existed.");
                continue;
            }
                       
            int tag = int.Parse(ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "Tag").ToString());
            string tagName = ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "TagName").ToString();
            int cargo = int.Parse(ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "Cargo").ToString());
            float discount = float.Parse(ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "Discount").ToString());
            int limit = int.Parse(ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "Limit").ToString());

            string start = ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "StartTime").ToString();
            DateTime startTime = GetDateTime(start);

            string end = ConfigPool.Instance.GetConfigValue(MarketConfigName, id.ToString(), "EndTime").ToString();
            DateTime endTime = GetDateTime(end);

            MarketInfo minfo = new MarketInfo();
            minfo.id = id;
            minfo.tag = tag;
            minfo.tagName = tagName;
            minfo.cargoId = cargo;
            minfo.disCount = discount;
            minfo.limit = limit;
            minfo.startTime = startTime;
            minfo.endTime = endTime;
            CommodityManager.Instance.UpdateMarketInfoCloud(minfo, OnUpdateMarketCallback);

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Same code rules as the commodity callback; the success line prints the market id under the
    /// cargoId label.
    /// </summary>
    void OnUpdateMarketCallback(int code, MarketInfo info)
    {
        if (code >= 0)
        {
            marketUpdatedCount++;
            ShowMessage("update index= " + marketUpdatedCount + ",cargoId=" + info.id + " record success");
            if (marketTotalCount == marketUpdatedCount)
            {
                ShowMessage("update complete.");
            }
        }
        else if (code == -3)
        {
            ShowMessage("market item existed, id=" + info.id);
        }
        else
        {
            ShowMessage("market item fail, id=" + info.id);
        }
    }

    /// <summary>
    /// Same per-id loop and 0.3-second pacing as the commodity delete, using the market snapshot
    /// and MarketDict.
    /// </summary>
    IEnumerator DeleteMarket()
    {       
        marketTotalCount = CommodityManager.Instance.MarketDict.Count;
        ShowMessage("Delete market items ,total count: " + marketTotalCount);
        foreach (int key in marketIdsList)
        {
            MarketInfo info = CommodityManager.Instance.GetMarketInfo(key);
            if (info != null)
            {
                ShowMessage("deleting id " + key + " ");
                CommodityManager.Instance.DeleteMarketInfoCloud(info, OnDeleteMarketCallback);
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    void OnDeleteMarketCallback(int code, int id)
    {
        if (code >= 0)
        {
            marketDeletedCount++;
            ShowMessage("delete index " + marketDeletedCount + ",id=" + id + "  success");
            if (marketTotalCount == marketDeletedCount)
            {
                ShowMessage("delete complete.");
            }
        }
    }

    #endregion

    #region Tools
    /// <summary>
    /// Converts a config date cell. The literal "0" yields a fixed DateTime built from year 2000,
    /// month 1, day 1 at midnight; any other text is parsed with zh-CN culture rules. Unparseable
    /// text throws FormatException and ends the calling coroutine.
    /// </summary>
    static DateTime GetDateTime(string dateString)
    {
        if (dateString == "0")
        {
            return new DateTime(2000, 1, 1);
        }
        return DateTime.Parse(dateString, System.Globalization.CultureInfo.CreateSpecificCulture("zh-cn"));
    }
    #endregion

}

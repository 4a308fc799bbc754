/*
 * Builds the promotion market screen from CommodityManager's tables. InitAfterData rebuilds four
 * derived tables: the parent-to-child commodity groups, the promotions whose time window contains
 * now, the per-promotion buy counts for the current run, and the promotions grouped by tag.
 * CreateView then creates one CommodityItem row per valid promotion, sets up the tab table and
 * shows the sale period. The other market scripts read these tables through the static Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MarketManager : MonoBehaviour {
    /// <summary>
    /// An endTime equal to this value means the promotion has no end date. SetSaleTime compares
    /// against the same date.
    /// </summary>
    static public DateTime DefaultDateTime = new DateTime(2000, 1, 1);
    private bool isInit = false;
    [HideInInspector]
    public UIGrid m_grid;
    public TableController InitToggleTable;
    private GameObject copy;
    private UILabel SaleTime_Label;

    private  bool _isCreated = false;



    static public MarketManager Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        // InitAfterData is queued on InventoryTransfer, so the derived tables are built when its
        // callbacks run, not only when the screen opens.
        Instance = this;
        InventoryTransfer.Instance.AddCallback(new Callback(InitAfterData));
    }

    //加载界面  
    private void Initialize()
    {
        isInit = true;
        copy = Resources.Load("Prefabs/InventoryRole/CommodityItem") as GameObject;
        m_grid = transform.Find("PanelContainer/CommodityContainer/Scroll View/Grid").GetComponent<UIGrid>();
        SaleTime_Label = transform.Find("PanelContainer/SaleTime_Label").GetComponent<UILabel>();
    }
    public Dictionary<int,MarketInfo> m_marketInfo;
    /// <summary>
    /// 父类道具对应的促销所对应的ID（FK_Cargo）
    /// </summary>
    public Dictionary<int, List<int>> m_commodityParentInfo = new Dictionary<int, List<int>>();

    /// <summary>
    /// 活动类型  对应的  促销所对应的ID  
    /// </summary>
    public Dictionary<int, List<int>> tagMarketInfo = new Dictionary<int, List<int>>();
    //改变的时候刷新
    bool _isFirst = true;
    void OnEnable()
    {
        // The first enable is skipped. Later enables build the tables before CreateView, because
        // the rows read m_marketInfo and m_commodityParentInfo while they are created.
        if (_isFirst)
        {
            _isFirst = false;
            return;
        }

        if (isInit == false)
        {
            //1 初始化
            Initialize();
        }
        InitAfterData();
        CreateView();

    }

    private void InitAfterData()
    {
        CreateParent();
        InitMarketInfo();
        //删除过期的购买次数
        DeleteInvalidDateTime();

        //生成标签
        CreateTag();

    }

    private void CreateView()
    {
        //生成促销道具
        CreatItem();
        //生成标签页
        InitToggleTable.InitSort();
        //设置促销时间
        SetSaleTime();
    }

    private void SetSaleTime()
    {
        string text = string.Empty;
        // Tag 1 entries are checked in list order. The first entry that has a real end date sets
        // the text. With no such entry, the label is cleared.
        if (tagMarketInfo.ContainsKey(1))
        {
            foreach (int i in tagMarketInfo[1])
            {
                MarketInfo marketInfo = m_marketInfo[i];
                DateTime endTime = marketInfo.endTime;

                if (endTime != new DateTime(2000, 1, 1))
                {
                    DateTime startTime = marketInfo.startTime;
                    text = "本次促销时间：" + startTime.ToString("yyyy/MM/dd HH:mm:ss")+" - "+ endTime.ToString("yyyy/MM/dd HH:mm:ss");
                    break;
                }
            }
        }
        SaleTime_Label.text = text;
    }

    private void OnDisable()
    {
        //销毁

        if (m_grid == null)
        {
            return;
        }
        foreach (Transform child in m_grid.transform)
        {
            MonoBehaviour.Destroy(child.gameObject);
        }
    }

    //生成促销道具
    private void CreatItem()
    {
        NGUITools.DestroyChildren(m_grid.transform);//销毁该对象的所有子对象

        // Rows are created in ascending promotion-id order. Each GameObject is named after its id.
        SortedDictionary<int, MarketInfo> sortedDictionary = new SortedDictionary<int, MarketInfo>(m_marketInfo);
        
        foreach (KeyValuePair<int, MarketInfo> item in sortedDictionary)
        {
            GameObject game = GameObject.Instantiate(copy, Vector3.zero, Quaternion.identity);
            CommodityItem Item = game.GetComponent<CommodityItem>();
            game.name = item.Key.ToString();

            Item.InitWithMarketInfo(item.Value);

            m_grid.AddChild(game.transform);
            game.transform.localScale = Vector3.one;
        }

    }


    private void CreateParent()
    {
        // Groups commodity ids by their moreIn parent, skipping parent 0. Example: commodities 5
        // and 7 with moreIn 2 give 2 → [5, 7].
        m_commodityParentInfo.Clear();
        foreach (KeyValuePair<int, CommodityInfo> item in CommodityManager.Instance.CommodityDict)
        {//Key是道具的ID，value道具的数据
            if (item.Value.moreIn == 0)
            {//Fk父类为0的跳过循环
                continue;
            }
            //把父类和子类放到字典
            //判断的父类是否已经保存了
            if (m_commodityParentInfo.ContainsKey(item.Value.moreIn))
            {//保存了，父类有两个子类，把子类添加到同一个父类中
                m_commodityParentInfo[item.Value.moreIn].Add(item.Key);
            }
            else
            {//没有保存父类
                m_commodityParentInfo.Add(item.Value.moreIn, new List<int>() { item.Key });
            }
        }
    }


    private void InitMarketInfo()
    {
        // Replaced with a new dictionary on every rebuild, and filled only with entries that pass
        // isLimitTimeValid.
        m_marketInfo = new Dictionary<int, MarketInfo>();
        foreach (KeyValuePair<int, MarketInfo> item in CommodityManager.Instance.MarketDict)
        {
            if (isLimitTimeValid(item.Value))
            {
                m_marketInfo.Add(item.Key, item.Value);
            }
        }
    }

    /// <summary>
    /// 时间是否是有限的促销
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private bool isLimitTimeValid(MarketInfo info)
    {
        // A promotion is valid from its startTime onward, and until its endTime unless endTime is
        // DefaultDateTime.
        if (info.startTime>DateTime.Now)
        {
            return false;
        }
        if (info.endTime != DefaultDateTime && info.endTime<DateTime.Now)
        {
            return false;
        }
        return true;
    }

    private void CreateTag()
    {
        // Each key is a tag and each value lists the ids of currently valid promotions with that
        // tag. MoreCommodityController and SetSaleTime read tag 1.
        tagMarketInfo.Clear();
        foreach (KeyValuePair<int, MarketInfo> item in m_marketInfo)
        {
            if (tagMarketInfo.ContainsKey(item.Value.tag))
            {
                tagMarketInfo[item.Value.tag].Add(item.Key);
            }
            else
            {
                tagMarketInfo.Add(item.Value.tag, new List<int>() { item.Key });
            }
        }
    }

/// <summary>
/// 记录表CommodityManager.Instance.marketUserBuyDict_new里的有哪些促销购买过
/// </summary>
public Dictionary<int, int> m_marketUserBuyInfo = new Dictionary<int, int>();

    /// <summary>
    /// 删除无效的购买记录
    /// </summary>
    public void DeleteInvalidDateTime()
    {
        // Rebuilds the id-to-count table from the stored records. Records are deleted from the
        // cloud when their promotion no longer exists, is unlimited, or was bought in an earlier
        // run.
        m_marketUserBuyInfo.Clear();

        foreach (KeyValuePair<int, MarketUserBuyInfo> item in CommodityManager.Instance.marketUserBuyDict_new)
        {
            if (!CommodityManager.Instance.MarketDict.ContainsKey(item.Value.id))
            {
                CommodityManager.Instance.DeleteMarketUserBuyInfoCloud(item.Value,null);
                continue;
            }
            if (!isDateTimeValid(item.Value,CommodityManager.Instance.MarketDict[item.Value.id]))
            {
                CommodityManager.Instance.DeleteMarketUserBuyInfoCloud(item.Value, null);
                continue;
            }
            m_marketUserBuyInfo.Add(item.Key, item.Value.buyCount);
        }
    }


    /// <summary>
    /// 时间日期是否有效
    /// </summary>
    /// <param name="marketUserBuyInfo"></param>
    /// <param name="marketInfo"></param>
    /// <returns></returns>
    private bool isDateTimeValid(MarketUserBuyInfo marketUserBuyInfo,MarketInfo marketInfo)
    {
        // A record counts only for a limited promotion, and only when its buyTime equals the
        // promotion's current startTime. Changing startTime therefore resets everyone's counts.
        if (marketInfo.limit==0)
        {
            return false;
        }
        if (marketUserBuyInfo.buyTime == marketInfo.startTime)
        {
            return true;
        }
        return false;
    }



}

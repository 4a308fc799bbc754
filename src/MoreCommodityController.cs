/*
 * Drives the panel that lists every commodity grouped under the parent of a market row.
 * InitMarketInfo takes the CommodityItem that opened it. Refresh then finds the widgets once and
 * fills the header from the inventory table. It also builds an amount-sorted map from each child
 * commodity to the promotion that applies to it, if any, and creates one button row per entry.
 * Purchases and owned-count updates are passed back to that CommodityItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreCommodityController : MonoBehaviour
{
    static public MoreCommodityController Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// The row that opened the panel. CommodityItem.HavingAmount compares itself with this field to
    /// decide whether to update the panel's count.
    /// </summary>
    public CommodityItem m_commodityItem;

    MarketInfo m_marketInfo;
    CommodityInfo m_commodityInfo;
    UILabel Name_Value;
    UILabel HaveNumber_Value;
    UISprite Grade_Sprite;
    UISprite Portrait_Sprite;

    UIGrid grid;
    GameObject copy;
    bool isInit = false;



    private  SortedDictionary<CommodityInfo, MarketInfo> saleItem;

    private void Awake()
    {
        Instance = this;
    }

    #region 数据区

    public void InitMarketInfo(CommodityItem m_commodityItem)
    {
        this.m_commodityItem = m_commodityItem;
        m_marketInfo = m_commodityItem.m_marketInfo;
        // The header shows the market row's own commodity, not any child.
        m_commodityInfo = CommodityManager.Instance.CommodityDict[m_marketInfo.cargoId];
        Refresh();
    }

    #endregion

    #region UI数据加载区
    private void Initialize()
    {
        isInit = true;
        Portrait_Sprite = transform.Find("PanelContainer/Grade_Sprite/Portrait_Sprite").GetComponent<UISprite>();
        Grade_Sprite = transform.Find("PanelContainer/Grade_Sprite").GetComponent<UISprite>();
        Name_Value = transform.Find("PanelContainer/Name_Value").GetComponent<UILabel>();
        HaveNumber_Value = transform.Find("PanelContainer/HaveNumber_Value").GetComponent<UILabel>();

        copy = Resources.Load("Prefabs/InventoryRole/CommoditMoreitem") as GameObject;
        grid = transform.Find("PanelContainer/CommodityContainer/Scroll View/Grid").GetComponent<UIGrid>();

    }

    public void Refresh()
    {
        if (!isInit)
        {
            Initialize();
        }
        // Clears the old rows before the new list is built.
        NGUITools.DestroyChildren(grid.transform);//销毁该对象的所有子对象

        RefreshProp();
        CreateSaleItem();
        CreatItem();

    }


    private void RefreshProp()
    {
        InventoryItem ii = InventoryManager.InventoryItems[m_commodityInfo.propId];
        Portrait_Sprite.spriteName = ii.IconImg;
        Grade_Sprite.spriteName = ConstUtilities.Grades[ii.Grade];
        Name_Value.text = ii.Name;
        // m_commodityItem is set before this call, so the row's HavingAmount passes its count back
        // into HavingAmount here.
        m_commodityItem.HavingAmount();

    }


    public void HavingAmount(int i)
    {

        // The label is missing until Initialize has run, so early calls are ignored.
        if (!HaveNumber_Value)
        {
            return;
        }
        HaveNumber_Value.text = "您有" + i.ToString() + "个";

    }


    /// <summary>
    /// 构建促销道具
    /// </summary>
    private  void CreateSaleItem( )
    {
        //创建促销道具列表
        saleItem = new SortedDictionary<CommodityInfo, MarketInfo>(new CargoComparer());
        //将相关道具放入列表 此处key为道具信息，value为促销信息
        //先按数量排序放入列表
        foreach (int i in MarketManager.Instance.m_commodityParentInfo[m_marketInfo.cargoId])
        {
            saleItem.Add(CommodityManager.Instance.CommodityDict[i], null);
        }

        //活动类型相同的活动加入整理
        foreach (int i in MarketManager.Instance.tagMarketInfo[m_marketInfo.tag])
        {
            MarketInfo marketInfo = MarketManager.Instance.m_marketInfo[i];
            // The keys are copied into a list so that values can be assigned while looping.
            foreach (CommodityInfo j in new List<CommodityInfo>(saleItem.Keys))
            {
                if (j.cargoId == marketInfo.cargoId)
                {
                    saleItem[j] = marketInfo;
                }
            }
        }
        //加入每日特惠
        if (MarketManager.Instance.tagMarketInfo.ContainsKey(1))
        {
            foreach (int i in MarketManager.Instance.tagMarketInfo[1])
            {
                MarketInfo marketInfo = MarketManager.Instance.m_marketInfo[i];
                foreach (CommodityInfo j in new List<CommodityInfo>(saleItem.Keys))
                {
                    if (j.cargoId == marketInfo.cargoId)
                    {
                        saleItem[j] = marketInfo;
                    }
                }
            }
        }

    }


    //生成促销道具
    private void CreatItem()
    {
        NGUITools.DestroyChildren(grid.transform);//销毁该对象的所有子对象

        foreach (KeyValuePair<CommodityInfo, MarketInfo> item in saleItem)
        {
            CommodityInfo curCommodityInfo = item.Key;
            MarketInfo curMarketInfo = item.Value;
            GameObject game = GameObject.Instantiate(copy, Vector3.zero, Quaternion.identity);
            game.name = curCommodityInfo.cargoId.ToString();

            grid.AddChild(game.transform);
            game.transform.localScale = Vector3.one;

            UILabel temp_name = game.transform.Find("Number_Value").GetComponent<UILabel>();
            UILabel temp_description = game.transform.Find("Sale_Sprite/SaleDes").GetComponent<UILabel>();
            UIButton temp_button = game.transform.Find("Cost_Button").GetComponent<UIButton>();
            UISprite temp_kind = temp_button.transform.Find("CostKind_Sprite").GetComponent<UISprite>();
            UILabel temp_number = temp_button.transform.Find("CostNumber_Value").GetComponent<UILabel>();
            UILabel _discountNumber = game.transform.Find("Sale_Sprite/_countValue").GetComponent<UILabel>();
            // The discount badge is hidden unless a promotion with a discount other than 1
            // applies.
            _discountNumber.transform.parent.gameObject.SetActive(false);
            //数量
            temp_name.text = curCommodityInfo.amount.ToString();
            //优惠
            if (curCommodityInfo.privilege == "0")
            {
                temp_description.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                temp_description.transform.parent.gameObject.SetActive(true);
                temp_description.text = curCommodityInfo.privilege;
            }
            //购买按钮
            temp_button.onClick.Add(new EventDelegate(() => OnPurchase(curCommodityInfo, curMarketInfo)));
            //货币类型
            temp_kind.spriteName = CommodityItem.currency[curCommodityInfo.currency];
            //货币数量
            int cost = 0;
            if (curMarketInfo != null)
            {//货币数量的折扣
                // Same rounding as CommodityItem. Example: cost 50 at disCount 0.9 gives 45, and
                // the badge shows discounts[9].
                cost = Mathf.CeilToInt(curCommodityInfo.cost * curMarketInfo.disCount);

                int discount = Mathf.RoundToInt(curMarketInfo.disCount * 10f);
                if (discount !=10)
                {
                    _discountNumber.transform.parent.gameObject.SetActive(true);
                    _discountNumber.text = CommodityItem.discounts[discount];
                }
            }
            else
            {//正常价格
                cost = curCommodityInfo.cost;
            }
            temp_number.text = cost.ToString();
        }
        grid.Reposition();
    }


    private void OnPurchase(CommodityInfo m_commodityInfo, MarketInfo m_marketInfo)
    {
        // Goes through the opening row's OnPurchase, so its limit checks, one-second click delay
        // and refreshes all apply.
        m_commodityItem.OnPurchase(m_commodityInfo, m_marketInfo);
    }

    #endregion
}

public class CargoComparer : IComparer<CommodityInfo>
{
    public int Compare(CommodityInfo x, CommodityInfo y)
    {
        // Orders commodities by ascending amount. A result of 0 makes SortedDictionary treat two
        // commodities as the same key.
        return x.amount - y.amount;
    }
}

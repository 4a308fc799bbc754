/*
 * Shows one promotion row in the market list and carries out purchases for it and for the
 * extra-options panel. MarketManager calls InitWithMarketInfo for each valid promotion. That call
 * looks up the commodity, finds the child widgets once, and fills the labels from the commodity,
 * inventory and purchase-count tables. Currency 3 purchases go through a popup, billing and a
 * per-item handler. Other purchases go through the static Purchase, which checks the limit, takes
 * the cost, adds the item and records limited buys. After either path, rows for the same prop and
 * the remaining-purchase label are refreshed.
 */
using System.Collections.Generic;
using DevelopEngine;
using Fu;
using UnityEngine;


public class CommodityItem : MonoBehaviour
{
    /// <summary>
    /// Fills the two lookup lists the rows index into. currency is indexed by
    /// CommodityInfo.currency: indices 0 and 1 share one sprite name, and an index above 3 is out
    /// of range. discounts is indexed by Mathf.RoundToInt(disCount * 10), so it covers 0 to 9.
    /// Index 10 is never read because a discount of 1 hides the badge.
    /// </summary>
    static CommodityItem()
    {
        List<string> tempCurrency = new List<string>();
        tempCurrency.Add("jinbi");
        tempCurrency.Add("jinbi");
        tempCurrency.Add("zuanshi");
        tempCurrency.Add("jiaqian");
        CommodityItem.currency = tempCurrency;

        List<string> temp_discounts = new List<string>();
        temp_discounts.Add("一");
        temp_discounts.Add("一");
        temp_discounts.Add("二");
        temp_discounts.Add("三");
        temp_discounts.Add("四");
        temp_discounts.Add("五");
        temp_discounts.Add("六");
        temp_discounts.Add("七");
        temp_discounts.Add("八");
        temp_discounts.Add("九");
        CommodityItem.discounts = temp_discounts;
    }
    public  static List<string> currency = null;
    public  static List<string> discounts = null;

    /// <summary>
    /// Both fields are set together in InitWithMarketInfo, and the commodity is always the
    /// CommodityDict entry for m_marketInfo.cargoId. MoreCommodityController reads m_marketInfo
    /// from here.
    /// </summary>
    public MarketInfo m_marketInfo;
    public CommodityInfo m_commodityInfo;

    private bool isInit = false;

    private UILabel LeftCount_Value;

    private UISprite Portrait_Sprite;
    private UISprite Grade_Sprite; 
    private UILabel SaleNumber_Value;
    private UILabel Name_Value;
    private UILabel Description_Value;

    private UILabel HaveNumber_Value;
    private UIButton More_Button;

    private UISprite CostKind_Sprite;
    private UILabel CostNumber_Value;
    private UIButton Cost_Button;

    private UIButton Container;

    private UILabel _countValue;

    /// <summary>
    /// Earliest Time.realtimeSinceStartup at which the next non-currency-3 purchase from this row
    /// is accepted.
    /// </summary>
    private float timer=0;


    //初始化
    public void InitWithMarketInfo(MarketInfo m_marketInfo)
    {
        // cargoId must be a key of CommodityDict, or the lookup throws. Initialize runs only once
        // per instance, so the click handlers are not added again when a row is reused. Refresh
        // runs on every call.
        this.m_marketInfo = m_marketInfo;
        m_commodityInfo = CommodityManager.Instance.CommodityDict[m_marketInfo.cargoId];
        if (isInit == false)
        {
            Initialize();
        }
        Refresh();
    }

    private void Initialize()
    {
        isInit = true;

        LeftCount_Value= transform.Find("LeftCount_Value").GetComponent<UILabel>();

        Portrait_Sprite = transform.Find("Container/Portrait_Sprite").GetComponent<UISprite>();
        Grade_Sprite = transform.Find("Container/Grade_Sprite").GetComponent<UISprite>();
		SaleNumber_Value = transform.Find("Container/SaleNumber_Value").GetComponent<UILabel>();
        Name_Value = transform.Find("Name_Value").GetComponent<UILabel>();
        Description_Value = transform.Find("Description_Value").GetComponent<UILabel>();

        HaveNumber_Value = transform.Find("HaveNumber_Value").GetComponent<UILabel>();

        Cost_Button = transform.Find("Cost_Button").GetComponent<UIButton>();
        CostKind_Sprite = transform.Find("Cost_Button/CostKind_Sprite").GetComponent<UISprite>();
        CostNumber_Value = transform.Find("Cost_Button/CostNumber_Value").GetComponent<UILabel>();
        More_Button = transform.Find("More_Button").GetComponent<UIButton>();
        _countValue = transform.Find("Sale_Sprite/_countValue").GetComponent<UILabel>();

        // The lambda reads the fields when the button is clicked, so a later InitWithMarketInfo
        // changes what this button buys.
        Cost_Button.onClick.Add(new EventDelegate(()=> {
            OnPurchase(m_commodityInfo, m_marketInfo);
        }));


        Container = transform.Find("Container").GetComponent<UIButton>();
        Container.onClick.Add(new EventDelegate(OnPropertyButton));
    }


    private void OnPropertyButton()
    {
        UIScene ui_Property = MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_CommodityProperty");
        ToolProperty itemDetial = ui_Property.GetComponent<ToolProperty>();
        itemDetial.InitWithCom(m_commodityInfo);
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_CommodityProperty",true);

    }

    private void Refresh()
    {
        RefreshUnchange();
        RefreshChange();
    }

    private void RefreshUnchange()
    {
        // propId must exist in InventoryItems, and its Grade must be a valid index into
        // ConstUtilities.Grades.
        InventoryItem ii=InventoryManager.InventoryItems[m_commodityInfo.propId];
        Portrait_Sprite.spriteName = ii.IconImg;
        Grade_Sprite.spriteName = ConstUtilities.Grades[ii.Grade];
        SaleNumber_Value.text = m_commodityInfo.amount.ToString();
        Name_Value.text = m_commodityInfo.propName;
        Description_Value.text = m_commodityInfo.text;
    }


    private void RefreshChange()
    {
        ShowMoreButton();
        HavingAmount();
        Discount();
        LeftPurchaseCount();
    }

    private void ShowMoreButton()
    {
        // The More button is shown only when some commodities name this cargoId as their moreIn
        // parent. OnMore then opens the panel listing them.
        if (MarketManager.Instance.m_commodityParentInfo.ContainsKey(m_marketInfo.cargoId))
        {
            More_Button.gameObject.SetActive(true);
            More_Button.onClick.Add(new EventDelegate(OnMore));
        }
        else
        {
            More_Button.gameObject.SetActive(false);
            // Keeps only the y component, which moves the cost button to x = 0 while the More
            // button is hidden.
            Cost_Button.transform.localPosition = Cost_Button.transform.localPosition.y* Vector3.up ;
        }
    }

    private void OnMore()
    {
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_MoreCommodity",true);
        MoreCommodityController.Instance.InitMarketInfo(this);
    }

    public void HavingAmount()
    {

        // For this one prop id the label shows remaining days from PlayerManager.GetSurplusDay
        // instead of an owned count.
        if (m_commodityInfo.propId == 304004)
        {
            HaveNumber_Value.text = "剩余：" + PlayerManager.GetSurplusDay()+ "天";
        }
        else
        {
            int Count = InventoryTransfer.GetCountWithId(m_commodityInfo.propId);
            HaveNumber_Value.text = "你有：" + Count;
            // When the More panel is open for this row, its owned-count label is kept in step. The
            // check uses Unity's null test on the instance.
            if (MoreCommodityController.Instance && MoreCommodityController.Instance.m_commodityItem == this)
            {
                MoreCommodityController.Instance.HavingAmount(Count);
            }

        }
    }


    private void Discount()
    {
        CostKind_Sprite.spriteName = CommodityItem.currency[m_commodityInfo.currency];
        // The price is rounded up. Example: cost 99 at disCount 0.8 gives 79.2, which shows as 80.
        CostNumber_Value.text = Mathf.CeilToInt(m_commodityInfo.cost * m_marketInfo.disCount).ToString();
        if (m_commodityInfo.currency == 3)
        {
            // For currency 3 the computed price is overwritten with the AndroidPrice of the
            // product that ChargingPoint maps this prop to.
            Product product = ProductManager.Instance.GetProductWithIndex(InventoryData.ChargingPoint[m_commodityInfo.propId]);
            CostNumber_Value.text = product.AndroidPrice.ToString();
        }
        // Example: disCount 0.75 gives 7.5, which rounds to 8 and shows discounts[8]. A disCount
        // of 1 gives 10 and hides the badge. Results below 0 or above 10 fall outside the list.
        int temp_count= Mathf.RoundToInt(m_marketInfo.disCount * 10f);
        if (temp_count == 10)
        {
            _countValue.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _countValue.transform.parent.gameObject.SetActive(true);
            _countValue.text = CommodityItem.discounts[temp_count];
        }

    }

    private void LeftPurchaseCount()
    {
        // Rebuilds m_marketUserBuyInfo first, so counts from expired promotion runs are not
        // subtracted.
        MarketManager.Instance.DeleteInvalidDateTime();

        // A limit of 0 means unlimited, and the label is cleared. Example: limit 3 with 1 recorded
        // buy shows 可买2.
        if (m_marketInfo.limit != 0)
        {
            int temp_count = m_marketInfo.limit;
            //本地有购买记录就减去本地
            if (MarketManager.Instance.m_marketUserBuyInfo.ContainsKey(m_marketInfo.id))
            {
                temp_count -=MarketManager.Instance.m_marketUserBuyInfo[m_marketInfo.id];
            }
            LeftCount_Value.text = "可买" + temp_count;
        }
        else
        {
            LeftCount_Value.text = string.Empty;
        }
    }


    public  void OnPurchase(CommodityInfo m_commodityInfo, MarketInfo m_marketInfo)
    {
        // Currency 3 purchases are paid through billing. The limit and one-time checks run before
        // any popup appears.
        if (m_commodityInfo.currency == 3)
        {
            if (m_marketInfo != null && CheckLimit(m_marketInfo))
            {
                PopupText._instance.InstanceText("已达到购买上限");
                Debug.Log("购买上限");
                return;
            }

            int id = m_commodityInfo.propId;
            InventoryItem ii = InventoryManager.InventoryItems[id];
            // An item whose MaxUes is not -1 is refused once at least one is owned.
            if (ii.MaxUes != -1 && InventoryTransfer.GetCountWithId(id) > 0)
            {
                PopupText._instance.InstanceText("只能购买一次");
                return;
            }

            FourPackagePopup.Instance.PopupInfoShow(InventoryData.PopupId[id]);
            // On confirm, billing starts. Only when billing succeeds does the prop's special
            // handler run, and after that handler completes the counts are refreshed and the buy
            // recorded. The failure callback does nothing.
            FourPackagePopup.Instance.ConfirmHandler = delegate
            {
                BillManager.Instance.BillingWithIndex(InventoryData.ChargingPoint[id], delegate
                {
                    InventoryData.SpecialInventoryHandle[id](delegate
                    {
                        RefreshHavingNumber();
                        AddPurchaseRecord(m_marketInfo, () => LeftPurchaseCount());
                    });
                }, delegate { });
            };


        }
        else
        {
            // Ignores clicks that come within one second of the last accepted one. Example: an
            // accepted click at t=5.0 blocks clicks until t=6.0.
            if (Time.realtimeSinceStartup> timer)
            {
                timer = Time.realtimeSinceStartup + 1f;
            }
            else
            {
                return;
            }
            // The RefreshHavingNumber callback is also passed into Purchase. On success, three
            // callbacks are queued on InventoryTransfer and then Execute(false) is called, so the
            // refresh and the analytics report follow that call.
            if (Purchase(m_commodityInfo, m_marketInfo, new Callback(RefreshHavingNumber), true))
            {
                InventoryTransfer.Instance.AddCallback(new Callback(LeftPurchaseCount));
                InventoryTransfer.Instance.AddCallback(new Callback(RefreshHavingNumber));
                InventoryTransfer.Instance.AddCallback(new Callback(() => TalkingData(m_commodityInfo, m_marketInfo)));
                InventoryTransfer.Instance.Execute(false);
                PopupText._instance.InstanceText("购买成功");
            }


        }

    }

    private void TalkingData(CommodityInfo mCommodityInfo, MarketInfo mMarketInfo)
    {
        //钻石购买
        if (mCommodityInfo.currency == 2)
        {
            int cost=0;
            if (mMarketInfo != null)
            {
                mCommodityInfo = CommodityManager.Instance.CommodityDict[mMarketInfo.cargoId];
                cost = Mathf.CeilToInt(mCommodityInfo.cost * mMarketInfo.disCount);
            }
            else
            {
                cost = mCommodityInfo.cost;
            }
            Engin_TalkingDataGA.Instance.OnUseInventedBi(UseInventedBi_Type.BuyProp, mCommodityInfo.amount, cost);
        }
    }

    private void RefreshHavingNumber()
    {
        //刷新该类型的 购买数量显示
        foreach (Transform child in transform.parent)
        {
            // Every sibling under the same parent must have a CommodityItem component. Only
            // siblings with the same propId are updated.
            CommodityItem commodityItem = child.GetComponent<CommodityItem>();
            if (commodityItem.m_commodityInfo.propId == m_commodityInfo.propId)
            {
                commodityItem.HavingAmount();
            }
        }
    }


    public  void AddPurchaseRecord(MarketInfo marketInfo, Callback callback)
    {
        //为了统计有限购次数的物品进入数据库（促销列表里的第一次购买的时间）
        if (m_marketInfo != null && m_marketInfo.limit != 0)
        {
            MarketUserBuyInfo marketUserBuyInfo;
            if (CommodityManager.Instance.marketUserBuyDict_new.ContainsKey(m_marketInfo.id))
            {
                marketUserBuyInfo = CommodityManager.Instance.marketUserBuyDict_new[m_marketInfo.id];
            }
            else
            {
                marketUserBuyInfo = new MarketUserBuyInfo();
                marketUserBuyInfo.id = m_marketInfo.id;
                marketUserBuyInfo.buyCount = 0;
                marketUserBuyInfo.buyTime = m_marketInfo.startTime;
            }
            marketUserBuyInfo.buyCount++;

            CommodityManager.Instance.AddMarketUserBuyInfoCloud(marketUserBuyInfo, () => callback());
        }

    }


    /// <summary>
    /// 是否达到购买上限
    /// </summary>
    /// <param name="marketInfo"></param>
    /// <returns></returns>
    private static bool CheckLimit(MarketInfo marketInfo)
    {
        // Returns true once the recorded count has reached the limit. Example: limit 2 with 2
        // recorded buys is blocked. Entries with limit 0 never have a record after
        // DeleteInvalidDateTime, so they are never blocked.
        MarketManager.Instance.DeleteInvalidDateTime();
        bool ret = false;
        if (MarketManager.Instance.m_marketUserBuyInfo.ContainsKey(marketInfo.id) && marketInfo.limit <= MarketManager.Instance.m_marketUserBuyInfo[marketInfo.id])
        {
            ret = true;
        }
        return ret;
    }


    public static bool Purchase(CommodityInfo m_commodityInfo, MarketInfo m_marketInfo, Callback callBack = null, bool isAdd = true)
    {


        // At least one argument must be non-null. When both are given, the market entry wins,
        // because its cargoId replaces the commodity a few steps below.
        if (m_commodityInfo == null && m_marketInfo == null)
        {
            Debug.Log("购买不能全为空");
            return false;
        }
        if (m_marketInfo != null && CheckLimit(m_marketInfo))
        {
            PopupText._instance.InstanceText("已达到购买上限");
            Debug.Log("购买上限");
            return false;
        }

        //处理钱
        int cost = 0;
        //促销
        if (m_marketInfo != null)
        {
            m_commodityInfo = CommodityManager.Instance.CommodityDict[m_marketInfo.cargoId];
            // Uses the same rounded-up discounted price that Discount displays.
            cost = Mathf.CeilToInt(m_commodityInfo.cost * m_marketInfo.disCount);
        }
        else
        {

            cost = m_commodityInfo.cost;
        }
        // Only currencies 1 and 2 are taken here, before the item is added. The AddIdWithCount
        // call returning false means the purchase stops with a message.
        if (m_commodityInfo.currency == 1)
        {
            if (!InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.CoinId, -cost, false))
            {
                PopupText._instance.InstanceText("金币不足");
                Debug.Log("金币不足");
                return false;
            }
        }
        else if (m_commodityInfo.currency == 2)
        {
            if (!InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.DiaId, -cost, false))
            {
                PopupText._instance.InstanceText("钻石不足");
                Debug.Log("钻石不足");
                return false;
            }
        }

        //处理加物品
        if (isAdd)
        {
            if (!InventoryTransfer.Instance.AddIdWithCount(m_commodityInfo.propId, m_commodityInfo.amount, true))
            {
                return false;
            }
        }

        //促销购买记录
        if (m_marketInfo != null && m_marketInfo.limit != 0)
        {
            MarketUserBuyInfo marketUserBuyInfo;
            if (CommodityManager.Instance.marketUserBuyDict_new.ContainsKey(m_marketInfo.id))
            {
                marketUserBuyInfo = CommodityManager.Instance.marketUserBuyDict_new[m_marketInfo.id];
            }
            else
            {
                marketUserBuyInfo = new MarketUserBuyInfo();
                marketUserBuyInfo.id = m_marketInfo.id;
                marketUserBuyInfo.buyCount = 0;
                marketUserBuyInfo.buyTime = m_marketInfo.startTime;
            }
            marketUserBuyInfo.buyCount++;

            InventoryTransfer.Instance.AdditionCallBack();
            CommodityManager.Instance.AddMarketUserBuyInfoCloud(marketUserBuyInfo, new CommodityManager.QueryUpdateComplete(InventoryTransfer.Instance.ExeCallback));
        }

        return true;
    }



}

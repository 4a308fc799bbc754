/*
 * Drives one market tab. Each tab has a CommmdityType. Turning its toggle on filters the
 * MarketManager grid, shows the chosen sprites and lays the grid out again. Turning it off shows
 * the unchosen sprites. InitSort selects this tab and directly updates the chosen and unchosen
 * sprites of every active sibling tab.
 */
using UnityEngine;
using BrareLix;
using DevelopEngine;
/// <summary>
/// 标签选择
/// </summary>
public class TableController : MonoBehaviour
{
    /// <summary>
    /// 商品类型
    /// </summary>
    public CommmdityType type;
    /// <summary>
    /// Cached on the first Sort that finds a grid and reused afterwards.
    /// </summary>
    Transform gridTrans;
    UIToggle uiToggle;
    GameObject choseSprite;
    GameObject unchoseSprite;
    GameObject ChoseLabel_Sprite;
    GameObject UnchoseLabel_Sprite;
    #region IIinity function
    /// <summary>
    /// Each of the four named child sprites must exist, or the .gameObject access throws.
    /// </summary>
    void Awake()
    {
        uiToggle = GetComponent<UIToggle>();
        uiToggle.onChange.Add(new EventDelegate(OnValueChange));

        choseSprite = transform.Find("Chose_Sprite").gameObject;
        unchoseSprite = transform.Find("Unchose_Sprite").gameObject;
        ChoseLabel_Sprite = transform.Find("ChoseLabel_Sprite").gameObject;
        UnchoseLabel_Sprite = transform.Find("UnchoseLabel_Sprite").gameObject;
    }
    #endregion
    #region Private function

    /// <summary>
    /// 改变值的时候
    /// </summary>
    void OnValueChange()
    {
        if (uiToggle.value)
        {
            OnValueTrue();
        }
        else
        {
            OnValueFalse();
        }
    }
    void OnValueTrue()
    {
        // Filters the grid before swapping the tab's own sprites.
        Sort(type);
        choseSprite.SetActive(true);
        unchoseSprite.SetActive(false);
        ChoseLabel_Sprite.SetActive(true);
        UnchoseLabel_Sprite.SetActive(false);
    }
    void OnValueFalse()
    {
        choseSprite.SetActive(false);
        unchoseSprite.SetActive(true);
        ChoseLabel_Sprite.SetActive(false);
        UnchoseLabel_Sprite.SetActive(true);
    }

    #endregion
    #region Public function
    public void InitSort()
    {
        uiToggle.value = true;
        // Searches from the parent, so it finds this tab and its active sibling tabs.
        // GetComponentsInChildren skips inactive objects by default.
        TableController[] cons = transform.parent.GetComponentsInChildren<TableController>();
        foreach (var item in cons)
        {
            if (item == this)
            {
                // OnValueTrue on this tab also runs Sort, so the grid is filtered here as well.
                item.OnValueTrue();
            }
            else
            {
                item.OnValueFalse();
            }
        }
    }

    public void Sort(CommmdityType type)
    {
        // With no grid the filter is skipped entirely.
        if (!MarketManager.Instance.m_grid)
        {
            return;
        }
        if (!gridTrans)
        {
            gridTrans = MarketManager.Instance.m_grid.transform;
        }
        // Each grid child must carry a CommodityItem. Sale, Role, Pet, Instrument and Others match
        // market tags 0 to 4. All keeps items whose moreIn is 0, and an unknown type hides every
        // item.
        foreach (Transform item in gridTrans)
        {
            CommodityItem commodityItem = item.GetComponent<CommodityItem>();
            switch (type)
            {
                case CommmdityType.Sale:
                    if (commodityItem.m_marketInfo.tag == 0)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                    break;
                case CommmdityType.All:
                    if (commodityItem.m_commodityInfo.moreIn == 0)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                    break;
                case CommmdityType.Role:
                    if (commodityItem.m_marketInfo.tag == 1)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                    break;
                case CommmdityType.Pet:
                    if (commodityItem.m_marketInfo.tag == 2)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                    break;
                case CommmdityType.Instrument:
                    if (commodityItem.m_marketInfo.tag == 3)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                    break;
                case CommmdityType.Others:
                    if (commodityItem.m_marketInfo.tag == 4)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                    break;
                default:
                    item.gameObject.SetActive(false);
                    break;
            }
        }
        // Lays the grid out again after visibility changes.
        MarketManager.Instance.m_grid.Reposition();
        // Resets the vertical scroll bar to 0; the grid's parent must hold a UIScrollView with a
        // vertical scroll bar.
        gridTrans.parent.GetComponent<UIScrollView>().verticalScrollBar.value = 0;
    }
    #endregion
}

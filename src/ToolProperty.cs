/*
 * Fills a shop item detail panel. InitWithCom stores the commodity, looks up the labels and
 * sprites on the first call, then Refresh writes the name and description from the commodity. The
 * grade sprite and icon come from the inventory item with the commodity's propId.
 */
using UnityEngine;
using BrareLix;
using DevelopEngine;
/// <summary>
/// 商店属性
/// </summary>
public class ToolProperty : MonoBehaviour
{
    CommodityInfo m_commodityInfo;
    #region GameObject
    UILabel Name_Value;
    UILabel Des_Value;
    UISprite Grade_Sprite;
    UISprite Portrait_Sprite;
    UILabel _count;
    #endregion


    bool isInit = false;

    #region PublicFunction
    /// <summary>
    /// 外部调用，初始化
    /// </summary>
    public void InitWithCom(CommodityInfo m_commodityInfo)
    {
        this.m_commodityInfo = m_commodityInfo;
        if (!isInit)
        {
            Init();
        }
        Refresh();
    }


    #endregion

    #region PrivateFunction
    /// <summary>
    /// 初始化方法
    /// </summary>
    void Init()
    {
        isInit = true;
        Name_Value = transform.Find("PanelContainer/Name_Value").GetComponent<UILabel>();
        _count = transform.Find("PanelContainer/Grade_Sprite/_count").GetComponent<UILabel>();
        Des_Value = transform.Find("PanelContainer/Des_Value").GetComponent<UILabel>();
        Grade_Sprite = transform.Find("PanelContainer/Grade_Sprite").GetComponent<UISprite>();
        Portrait_Sprite = transform.Find("PanelContainer/Grade_Sprite/Portrait_Sprite").GetComponent<UISprite>();
    }
    void Refresh()
    {
        InventoryItem commodityInfo = InventoryManager.InventoryItems[m_commodityInfo.propId];
        Name_Value.text = m_commodityInfo.propName;
        Des_Value.text = m_commodityInfo.text;
        Grade_Sprite.spriteName = ConstUtilities.Grades[commodityInfo.Grade];
        Portrait_Sprite.spriteName = commodityInfo.IconImg;
        // The amount is prefixed with "X", so an amount of 3 shows "X3".
        _count.text= "X"+m_commodityInfo.amount.ToString();
    }
    #endregion
}

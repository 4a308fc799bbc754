/*
 * Shows one bag item and, while the bag is in BAG_ROLELVSHOW mode, lets the player toggle it in
 * the panel's shared chosen-item list. Init stores the FormulaHost, sets the rarity sprite and
 * syncs the SmallDraw marker with list membership. ClickItemCell toggles the marker and the list
 * entry, changes item alpha when four items are chosen, and broadcasts the change.
 */
using UnityEngine;
using FormulaBase;

public class bagItemCell : MonoBehaviour {


    public GameObject m_SmallDraw;
    public bagPanel2 m_bagPanel;

    //稀有度
    public UISprite m_Rare;

    #region 装备参数

    FormulaHost equipData;

    #endregion

public void ClickButton()
{
    
}


public FormulaHost GetFormulaHost ()
{
    return equipData;
}

    public void Init(FormulaHost _data)
    {
        Debug.Log("初始化背包物品");
        equipData = _data;
        Debug.Log("装备消耗钱："+equipData.Result(40,true));
        if (m_bagPanel==null)
        {
            Debug.Log("bagPanel is null");
        }
        ushort _rare = materialManageComponent.Instance.GetRareType(equipData);
        // Rarity sprites are named rarity plus 10000, e.g. rarity 2 gives 10002.
        m_Rare.spriteName = (_rare + 10000).ToString();
        if (bagPanel2.m_BagState == BagState.BAG_ROLELVSHOW)
        {
            if (m_bagPanel.m_lisChosedItem.Contains(equipData))
            {
                m_SmallDraw.SetActive(true);
            }
            else
            {
                m_SmallDraw.SetActive(false);
            }
        }

    }

    void OnEnable()
    {
        
    }
    

     public void ClickItemCell()
     {
         if (bagPanel2.m_BagState == BagState.BAG_ROLELVSHOW)
         {
             if (m_SmallDraw.activeSelf)
             {
                 m_SmallDraw.SetActive(false);
                 m_bagPanel.m_lisChosedItem.Remove(equipData);
                 // Dropping back to three chosen items reverses the alpha change made at four.
                 if (m_bagPanel.m_lisChosedItem.Count == 3)
                 {
                     m_bagPanel.AlphaItem(false);
                 }
             }
             else
             {
                 m_SmallDraw.SetActive(true);
                 m_bagPanel.m_lisChosedItem.Add(equipData );
             }

             // Runs after either branch, so removing one of five items also leaves four and calls
             // AlphaItem(true).
             if (m_bagPanel.m_lisChosedItem.Count == 4)
             {
                 m_bagPanel.AlphaItem(true);
             }

            // 广播确定
            Messenger.Broadcast(bagPanel2.BroadcastBagChoseItem);
        }
         else
         {
             Debug.Log("不知道 干什么");
         }
    }

    void Start()
    {
        
    }

	// Update is called once per frame
	void Update () {
	
	}

}

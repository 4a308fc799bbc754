/*
 * Keeps the player's account state (money, diamond, Physical, role levels and item lists) in one
 * lazily created AccountData object. It also copies item IDs in both directions between that state
 * and FormulaBase.materialManageComponent. m_ListItem is a view onto
 * m_PlayerAccountData.m_ListItem2, so both copy methods read and write the account data directly.
 * The file also declares the item data types, a dictionary lookup by item id, and a reader for the
 * "Prop_base" config.
 */
using System.Collections.Generic;

#region 玩家数据
using FormulaBase;
using DYConfigLib;
using LitJson;

public class PlayerAccountData
{
    public int money;
    public int diamond;
    public int Physical;
    public List<RoleData> RoleLevel = new List<RoleData> { };
    //装备管理器物品不同 更新的话 可以用另一个m_ListItem2
    public List<PlayerItemData> m_listItem = new List<PlayerItemData> { };
    public List<int> m_ListItem2 = new List<int> { };
}

public class RoleData
{
    public int Level;
    public int Exp;
}

public class AccountData
{
    public PlayerAccountData m_PlayerAccountData = new PlayerAccountData();

    static AccountData m_Instan = null;
    private AccountData(){}

    /// <summary>
    /// The instance is built on the first read of this property, and every later read returns that
    /// same object.
    /// </summary>
    public static AccountData g_Instan
    {
        get
        {
            if (m_Instan == null)
            {
                m_Instan = new AccountData();
            }
            return m_Instan;
        }
    }

    //装备插件器
    void SetEquipManageComponent()
    {
        // Clearing first leaves the manager holding only the items rebuilt from the stored IDs, in
        // the same order as m_ListItem.
        FormulaBase.materialManageComponent.Instance.GetItemList.Clear();
        for (int i = 0; i < m_ListItem.Count; i++)
        {
            FormulaBase.materialManageComponent.Instance.CreateItem(m_ListItem[i]);
        }
    }

    void GetEquipManageComponent()
    { 
        // The ID list is rebuilt from scratch, so its order follows the manager's item list.
        m_ListItem.Clear();
        for (int i = 0; i < FormulaBase.materialManageComponent.Instance.GetItemList.Count; i++)
        {
            m_ListItem.Add((int)FormulaBase.materialManageComponent.Instance.GetItemList[i].GetDynamicDataByKey( "ID" ));
        }
    }
    /// <summary>
    /// This returns whatever list m_PlayerAccountData currently holds, so replacing
    /// m_PlayerAccountData also changes what this property returns.
    /// </summary>
    public List<int> m_ListItem
    {
        get
        {
            return m_PlayerAccountData.m_ListItem2;
        }
        private set { m_PlayerAccountData.m_ListItem2 = value; }
    }
}

#endregion

#region  物品数据
//数据配表后获取到的 物品相关信息
public class ItemData
{
    public ushort m_id;
}
//用于玩家身上物品信息保存的 所需的相关信息
public class PlayerItemData
{
    public ushort m_id;
    public ushort m_number;
}
public class BaseItemData
{
    private Dictionary<ushort, ItemData> m_dicItemData = new Dictionary<ushort, ItemData>();
    static BaseItemData m_Instance = null;
    public BaseItemData g_Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BaseItemData();
            }
            return m_Instance;
        }
    }
    public void InitItemData()
    {
    }
    /// <summary>
    /// An unknown id is logged and null is returned, so callers must check the result before using
    /// it.
    /// </summary>
    public ItemData GetItemData(ushort _id)
    {
        if (m_dicItemData.ContainsKey(_id))
        {
            return m_dicItemData[_id];
        }
        UnityEngine.Debug.Log("Item is _id is null:" + _id);
        return null;
    }
}
#endregion

#region 首次加载游戏时 物品配表读取

public class ItemConfigReader : BaseConfigReader
{
    static ItemConfigReader instance = null;
    const string CONFIG_NAME = "Prop_base";
    public static ItemConfigReader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ItemConfigReader();
            }
            return instance;
        }
    }

    public override void Init()
    {//数一下有几个
        // Init returns at once when the reader already holds data.
        if (GetDataCount() > 0)
        {
            return;
        }
    }
}
#endregion

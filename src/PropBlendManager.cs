/*
 * The blend screen and its recipe data. A static constructor loads every "PropBlend" row into
 * BlendInvnetories. The static helpers total a recipe's ingredients, check that InventoryTransfer
 * holds enough of them, and apply a blend by subtracting the ingredients and adding the product.
 * InitWithId builds one BlendItemManager row for each id in the recipe's comma-separated JoinNo,
 * and Refresh updates those rows and then runs the caller's callback. Rows are destroyed on
 * disable and rebuilt on the next open.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PropBlendManager : MonoBehaviour
{
    static PropBlendManager()
    {
        InitBlendInvnetories();
    }

    private static PropBlendManager _instance;
    public static PropBlendManager Instance { get { return _instance; } }

    /// <summary>
    /// Keyed by recipe id, which is also the product's item id: BlendInventoryWithId adds count of
    /// BI.id to the inventory.
    /// </summary>
    public static Dictionary<int, BlendInvnetory> BlendInvnetories;

    public const string BlendInventryConName = "PropBlend";

    /// <summary>
    /// Rows of the open screen, keyed by the recipe ids in JoinNo; a repeated id in JoinNo makes
    /// Add throw.
    /// </summary>
    private Dictionary<int, BlendItemManager> _blendItemManagers = new Dictionary<int, BlendItemManager>();

    private UIGrid _grid;
    private GameObject _blendItem;
    private bool isInit = false;

    //打开当前ＵＩ时  会把合成的这些道具传进来可能是当前ＵＩ可能是背包 或者是其他界面
    private BlendInvnetory _blendInvnetory;

    /// <summary>
    /// Replaced on each InitWithId and run at the end of each Refresh; the detail panel passes
    /// InventoryManager.Instance.Refresh.
    /// </summary>
    public System.Action CallBackAfterBlend;
    private void Awake()
    {
        _instance = this;
    }

    private static void InitBlendInvnetories()
    {
        BlendInvnetories = new Dictionary<int, BlendInvnetory>();
        JsonData configByName = ConfigPool.Instance.GetConfigByName(BlendInventryConName);
        foreach (string strId in configByName.Keys)
        {
            int id = int.Parse(strId);
            BlendInvnetories.Add(id, GetBlendInvnetoryWithId(id));
        }
    }

    /// <summary>
    /// Parses the recipe from config on each call rather than reading BlendInvnetories. Numeric
    /// cells must parse as int; Name, EffectText and JoinNo are kept as raw text.
    /// </summary>
    private static BlendInvnetory GetBlendInvnetoryWithId(int id)
    {
        BlendInvnetory invnetory = new BlendInvnetory
        {
            id = id,
            SonId1 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "SonId1").ToString()),
            Number1 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "Number1").ToString()),
            SonId2 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "SonId2").ToString()),
            Number2 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "Number2").ToString()),
            SonId3 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "SonId3").ToString()),
            Number3 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "Number3").ToString()),
            SonId4 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "SonId4").ToString()),
            Number4 = int.Parse(ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "Number4").ToString()),
            Name = ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "Name").ToString(),
            EffectText = ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "EffectText").ToString(),
            JoinNo  = ConfigPool.Instance.GetConfigValue(BlendInventryConName, id.ToString(), "JoinNo").ToString()
        };

        return invnetory;
    }

    /// <summary>
    /// Removes each ingredient amount multiplied by count, then adds count of the product. Example:
    /// ingredient 2001 ×3 with count 2 removes 6 of 2001 and adds 2 of the product. Holdings are
    /// not checked here; CanBlend does that.
    /// </summary>
    public static void BlendInventoryWithId(int id, int count = 1)  {
        BlendInvnetory BI = GetBlendInvnetoryWithId(id);
        SortedDictionary<int, int> i_c = GetNeedCountWithId(BI.id);
        foreach (KeyValuePair<int,int> pair in i_c)
        {
            int tempId = pair.Key;
            int tempCount = pair.Value;
            InventoryTransfer.Instance.AddIdWithCount(tempId, -tempCount * count, false);
        }
        InventoryTransfer.Instance.AddIdWithCount(BI.id, count, false);
    }
    /// <summary>
    /// Merges the four slots into an id-to-amount map. Ids that are 0 or not in InventoryItems are
    /// skipped, and repeated ids are summed. Example: SonId1 2001 ×2, SonId2 2001 ×3, SonId3 0
    /// gives {2001: 5}. SortedDictionary keeps the ids in ascending order.
    /// </summary>
    public static SortedDictionary<int, int> GetNeedCountWithId(int id)
    {
        BlendInvnetory BI = GetBlendInvnetoryWithId(id);
        SortedDictionary<int, int> i_n = new SortedDictionary<int, int>();
        if (BI.SonId1 != 0 && InventoryManager.InventoryItems.ContainsKey(BI.SonId1))
        {
            if (i_n.ContainsKey(BI.SonId1))
            {
                i_n[BI.SonId1] += BI.Number1;
            }
            else
            {
                i_n.Add(BI.SonId1, BI.Number1);
            }
        }
        if (BI.SonId2 != 0 && InventoryManager.InventoryItems.ContainsKey(BI.SonId2))
        {
            if (i_n.ContainsKey(BI.SonId2))
            {
                i_n[BI.SonId2] += BI.Number2;
            }
            else
            {
                i_n.Add(BI.SonId2, BI.Number2);
            }
        }
        if (BI.SonId3 != 0 && InventoryManager.InventoryItems.ContainsKey(BI.SonId3))
        {
            if (i_n.ContainsKey(BI.SonId3))
            {
                i_n[BI.SonId3] += BI.Number3;
            }
            else
            {
                i_n.Add(BI.SonId3, BI.Number3);
            }
        }
        if (BI.SonId4 != 0 && InventoryManager.InventoryItems.ContainsKey(BI.SonId4))
        {
            if (i_n.ContainsKey(BI.SonId4))
            {
                i_n[BI.SonId4] += BI.Number4;
            }
            else
            {
                i_n.Add(BI.SonId4, BI.Number4);
            }
        }
        
        return i_n;
    }

    /// <summary>
    /// False when the recipe has no valid ingredient, otherwise false as soon as one holding is
    /// below its amount. Example: needs {2001: 5} and holds 4 gives false.
    /// </summary>
    public static bool CanBlend(int id)
    {
        bool can = true;
        SortedDictionary<int, int> i_c = GetNeedCountWithId(id);
        if (i_c.Count == 0)
        {
            can = false;
        }
        else
        {
            foreach (KeyValuePair<int,int> pair in i_c)
            {
                int tempId = pair.Key;
                int tempCount = pair.Value;
                if (InventoryTransfer.GetCountWithId(tempId) < tempCount)
                {
                    can = false;
                    break;
                }
            }
        }
        return can;
    }

    void FindGameObject() {
        _grid = transform.Find("PanelContainer/PropBlendContainer/ScrollRoot").GetComponentInChildren<UIGrid>();
        _blendItem = Resources.Load<GameObject>("Prefabs/InventoryRole/BlendItem");
    }
    void Init() {
        isInit = true;
        FindGameObject();
    }

    public void InitWithId(int id, System.Action callBackAfterBlend) {
        CallBackAfterBlend = callBackAfterBlend;
        if (!isInit)
            Init();
        // The id must be a key in BlendInvnetories or the indexer throws.
        _blendInvnetory = BlendInvnetories[id];
        CreteBlendItem();
    }

    public void Reset() {
        NGUITools.DestroyChildren(_grid.transform);
        // Clearing the dictionary along with the row objects lets CreteBlendItem add the same ids
        // again.
        _blendItemManagers.Clear();
    }
    public void CreteBlendItem() {
        Reset();
        // Each comma-separated piece must parse as int and be a key in BlendInvnetories;
        // "3001,3002" gives two rows.
        string[] ids = _blendInvnetory.JoinNo.Split(',');
        foreach (string id1 in ids)
        {
            int id = int.Parse(id1);
            GameObject blendGO = GameObject.Instantiate(_blendItem, Vector3.zero, Quaternion.identity);
            BlendItemManager bim = blendGO.GetComponent<BlendItemManager>();
            bim.InitWithBlendInvnetory(BlendInvnetories[id]);
            _blendItemManagers.Add(id, bim);
            _grid.AddChild(blendGO.transform);
            blendGO.transform.localScale = Vector3.one;
        }
        _grid.Reposition();
    }
    public void Refresh() {    
        foreach (KeyValuePair<int, BlendItemManager> pair in _blendItemManagers) {
            pair.Value.Refresh();
        }
        if(CallBackAfterBlend != null)
        {
            CallBackAfterBlend();
        }
    }
    void OnDisable() {  //在面板隐藏的时候 不去销毁子物体 打开下一次显示不完全
        // _grid is still unset if the screen was disabled before ever being initialized.
        if (_grid)
        {
            NGUITools.DestroyChildren(_grid.transform);
        }
        _blendItemManagers.Clear();
    }
}

/// <summary>
/// Up to four ingredient slots, where SonIdN needs NumberN of that item and a SonId of 0 marks an
/// empty slot. JoinNo lists the recipe ids shown on the screen.
/// </summary>
public class BlendInvnetory {
    /// <summary>
    /// 合成表id
    /// </summary>
    public int id { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    public string EffectText { get; set; }
    public int SonId1 { get; set; }
    public int Number1{ get; set; }
    public int SonId2 { get; set; }
    public int Number2{ get; set; }
    public int SonId3 { get; set; }
    public int Number3{ get; set; }
    public int SonId4 { get; set; }
    public int Number4{ get; set; }
    public string JoinNo{ get; set; }
}

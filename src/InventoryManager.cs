/*
 * Builds the bag view. A static constructor loads every "Prop_base" config row into InventoryItems
 * once per type load. Each instance keeps one ItemManager row under a UIGrid for each owned item
 * that is shown. Refresh, which also runs on every enable, drops rows whose ids have left
 * BackpackInfoMangager's dictionary, then creates or updates rows from InventoryTransfer counts,
 * resets the tab buttons and scroll bar, and repositions the grid at the end of the frame. Other
 * classes reach the live instance through Instance, which Awake sets.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InventoryManager : MonoBehaviour
{
    private static InventoryManager _instance;
    public static InventoryManager Instance { get { return _instance; } }
    private const string Inventoryconfigname = "Prop_base";

    /// <summary>
    /// Keyed by config id and filled by the static constructor, so ConfigPool must already hold the
    /// "Prop_base" config when this type is first touched.
    /// </summary>
    public static Dictionary<int, InventoryItem> InventoryItems;

    /// <summary>
    /// Visible rows keyed by item id; InventoryShowButton walks this dictionary to apply its tab
    /// filter.
    /// </summary>
    public Dictionary<int, ItemManager> _itemManagers;
    private bool _isDataDone = true;
    private GameObject _inventoryCopy;

    [HideInInspector]
    public UIGrid Grid;

    public InventoryShowButton ShowButton;
    public UIScrollBar UiScrollBar;
    static InventoryManager()
    {
        InventoryItems = new Dictionary<int, InventoryItem>();
        JsonData configByName = ConfigPool.Instance.GetConfigByName(Inventoryconfigname);
        foreach (string strId in configByName.Keys)
        {
            // Config keys are strings, so a non-numeric key makes int.Parse throw, and two keys
            // that parse to the same number (such as "7" and "07") make Add throw.
            int id = int.Parse(strId);
            InventoryItems.Add(id, GetInventoryItem(id));
        }
    }
    private void Awake()
    {
        _instance = this;
        Initialize();
    }
    /// <summary>
    /// Reads each field by name from the config row. Numeric cells go through ToString and
    /// int.Parse, so a blank or non-numeric cell throws. The "BagTags" column becomes ShowTag and
    /// "Blend" becomes IsBlend.
    /// </summary>
    private static InventoryItem GetInventoryItem(int id)
    {
        InventoryItem inv = new InventoryItem
        {
            Id = id,
            Grade = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Grade").ToString()),
            Name = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Name").ToString(),
            Type = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Type").ToString()),
            Describe = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Describe").ToString(),
            Subtype = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Subtype").ToString()),
            Usetype = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Usetype").ToString()),
            ShowTag = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "BagTags").ToString()),
            IconImg = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "IconImg").ToString(),
            Maxhave = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Maxhave").ToString()),
            MaxUes = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "MaxUes").ToString()),
            SaleType = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "SaleType").ToString()),
            SaleCost = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "SaleCost").ToString()),
            IsBlend = int.Parse(ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Blend").ToString()),
            Source1 = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Source1").ToString(),
            Source2 = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Source2").ToString(),
            Source3 = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Source3").ToString(),
            Source4 = ConfigPool.Instance.GetConfigValue(Inventoryconfigname, id.ToString(), "Source4").ToString()
        };
        return inv;
    }
    private bool _isInit = false;
    /// <summary>
    /// Refresh calls this when _isInit is false, so a Refresh that arrives before Awake still finds
    /// the dictionary, grid and prefab ready.
    /// </summary>
    private void Initialize()
    {
        _isInit = true;
        this._itemManagers = new Dictionary<int, ItemManager>();
        Grid = transform.Find("PanelContainer/InventoryContainer").GetComponentInChildren<UIGrid>();
        // Loaded once here and cloned for each new row in SetInventoryCount.
        _inventoryCopy = Resources.Load("Prefabs/InventoryRole/InventoryItem") as GameObject;
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!_isInit)
        {
            Initialize();
        }
        RefreshInventoryData();
        // InitStatus applies the selected tab's filter to the rows just built, so it must come
        // after RefreshInventoryData.
        ShowButton.InitStatus();
        GetComponentInChildren<BoxManager>().Refresh();
        //重新刷新背包数量时  把ScrollBar滑块置为最上方
        UiScrollBar.value = 0;
    }

    private void RefreshInventoryData()
    {
        List<int> removedIds = new List<int>();
        // Stale ids are collected first and removed in a second loop, because removing from a
        // Dictionary while enumerating its Keys throws.
        foreach (int id in _itemManagers.Keys)
        {
            if (!BackpackInfoMangager.Instance.backpackInfoDict.ContainsKey(id)){
                removedIds.Add(id);
            }
        }
        foreach (int id in removedIds)
        {
            GameObject.Destroy(_itemManagers[id].gameObject);
            _itemManagers.Remove(id);
        }
        // Ids missing from InventoryItems are logged and skipped inside SetInventoryCount.
        foreach (KeyValuePair<int, BackpackInfo> pair in BackpackInfoMangager.Instance.backpackInfoDict)
        {
            SetInventoryCount(pair.Key);
        }
        StartCoroutine(Reposition());

    }
    /// <summary>
    /// Waits for the end of the frame so rows created or destroyed this frame are settled before
    /// the grid lays them out.
    /// </summary>
    private IEnumerator Reposition()
    {
        yield return new WaitForEndOfFrame();
        Grid.Reposition();
    }
    /// <summary>
    /// Syncs one row. An unknown id is logged and skipped, and ShowTag 0 returns without touching
    /// any row. A count of 0 or less destroys any existing row; otherwise the row is updated or
    /// created. Example: id 1001 with count 3 and no row yet creates a row showing "X 3".
    /// </summary>
    public void SetInventoryCount(int id)
    {
        if (!InventoryItems.ContainsKey(id))
        {
            Debug.LogError("背包没有此物品 Id:"+id);
            return;
        }
        if (InventoryItems[id].ShowTag == 0)
        {
            return;
        }

        int count = InventoryTransfer.GetCountWithId(id);
        if (count <= 0)
        {
            if (_itemManagers.ContainsKey(id))
            {
                GameObject.Destroy(_itemManagers[id].gameObject);
                _itemManagers.Remove(id);
            }
            return;
        }
        if (_itemManagers.ContainsKey(id))
        {
            _itemManagers[id].RefreshWithId(id);
        }
        else
        {
            GameObject invItem = GameObject.Instantiate(_inventoryCopy, Vector3.zero, Quaternion.identity);
            ItemManager im = invItem.GetComponent<ItemManager>();
            im.RefreshWithId(id);
            _itemManagers.Add(id, im);
            Grid.AddChild(invItem.transform, false);
            // Scale is set to one after parenting, so the row does not keep whatever scale the
            // reparenting left.
            invItem.transform.localScale = Vector3.one;
        }
    }
}

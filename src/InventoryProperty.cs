/*
 * InventoryItem holds an item's fields as read from config. InventoryProperty is the detail panel
 * that shows one of them. InitWithId takes the item from InventoryManager.InventoryItems and finds
 * the child widgets on first use. It then fills in the name, description, grade, icon and owned
 * count, a blend button shown only when IsBlend is 1, and a list of source descriptions. The blend
 * button closes this panel through Back, opens the blend scene, and passes
 * InventoryManager.Instance.Refresh as the after-blend callback so the bag is rebuilt.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DevelopEngine;


public class InventoryItem
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int Type { get; set; }

    public int Subtype { get; set; }

    public int Grade { get; set; }
    public int Usetype { get; set; }
    /// <summary>
    /// Filled from "BagTags": 0 keeps the item out of the bag, and 1 to 4 match the Role, Pet,
    /// Instrument and Others tabs in InventoryShowButton.
    /// </summary>
    public int ShowTag { get; set; }
    public string Describe { get; set; }

    public string IconImg { get; set; }

    public int Maxhave { get; set; }
    public int MaxUes { get; set; }
    public int SaleType { get; set; }
    public int SaleCost { get; set; }
    public int IsBlend { get; set; }

    /// <summary>
    /// A value of exactly "0" marks an empty source slot, which GetSources drops.
    /// </summary>
    public string Source1 { get; set; }
    public string Source2 { get; set; }
    public string Source3 { get; set; }
    public string Source4 { get; set; }
}

public class InventoryProperty : MonoBehaviour
{


    private InventoryItem _inventoryItem;

    private UILabel _nameLabel;
    private UISprite _portraitSprite;
    private UISprite _gradeSprite;
    private UILabel _numberLabel;
    private UILabel _descriptionLabel;

    private UIButton _blendButton;

    private UIGrid Grid;

    public HideParent Back;

    private bool _isInit = false;

    /// <summary>
    /// The source grid's first child, kept as the template that is cloned when more rows are needed
    /// than exist.
    /// </summary>
    private Transform copy;

    private void Init()
    {
        if (_isInit)
            return;

        _isInit = true;

        _gradeSprite = transform.Find("PanelContainer/Grade_Sprite").GetComponent<UISprite>();
        _nameLabel = transform.Find("PanelContainer/Name_Label").GetComponent<UILabel>();
        _numberLabel = transform.Find("PanelContainer/Number_Value").GetComponent<UILabel>();
        _descriptionLabel = transform.Find("PanelContainer/Description").GetComponent<UILabel>();
        _portraitSprite = transform.Find("PanelContainer/Portrait").GetComponent<UISprite>();
        Grid = transform.Find("PanelContainer/GetMethodsContainer/ScrollRoot/Grid").GetComponent<UIGrid>();
    }

    /// <summary>
    /// The id must be a key in InventoryItems or the indexer throws. Init runs before the fill
    /// steps because the widget fields stay null until it resolves them.
    /// </summary>
    public void InitWithId(int id)
    {
        _inventoryItem = InventoryManager.InventoryItems[id];

        Init();

        InitUnchanged();

        InitChanged();

        InitBlend();

        InitSource();
    }

    private void InitUnchanged()
    {
        _nameLabel.text = _inventoryItem.Name;
        _descriptionLabel.text = _inventoryItem.Describe;

        _gradeSprite.spriteName = ConstUtilities.Grades[_inventoryItem.Grade];
        _portraitSprite.spriteName = _inventoryItem.IconImg;
    }

    void InitChanged()
    {
        SetNumber();
    }

    void SetNumber()
    {
        _numberLabel.text = InventoryTransfer.GetCountWithId(_inventoryItem.Id).ToString();
    }

    void InitBlend() {
        // Looked up on every call rather than cached in Init.
        _blendButton = transform.Find("PanelContainer/_blendButton").GetComponent<UIButton>();

        if (_inventoryItem.IsBlend == 1)
        {
            _blendButton.gameObject.SetActive(true);
            // EventDelegate.Set replaces the click list, so repeated InitWithId calls don't stack
            // OnBlend handlers.
            EventDelegate.Set(_blendButton.onClick, OnBlend);
        }
        else
        {
            _blendButton.gameObject.SetActive(false);
        }
    }

    void OnBlend() {
        // Closes the detail panel before the blend scene is shown.
        Back.OnClick();
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_PropertyBlend", true);
        PropBlendManager pbm =MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_PropertyBlend").GetComponent<PropBlendManager>();
        pbm.InitWithId(_inventoryItem.Id, InventoryManager.Instance.Refresh);
    }

    /// <summary>
    /// Reuses grid children as a pool: extra children are hidden, existing ones are relabelled and
    /// shown, and missing ones are cloned from copy. Example: 2 sources over 3 children hides child
    /// 2 and fills 0 and 1; 4 sources over 3 children fills all 3 and clones one more.
    /// </summary>
    void InitSource() {
        if (!copy)
        {
            // Captured once on the first call, before any child is hidden, so the grid needs at
            // least one child by then.
            copy = Grid.transform.GetChild(0);
        }
        List<string> strs = GetSources();
        if (Grid.transform.childCount > strs.Count)
        {
            for (int i = strs.Count; i < Grid.transform.childCount; i++)
            {
                Grid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < strs.Count; i++)
        {
            if (i < Grid.transform.childCount)
            {
                Transform t = Grid.transform.GetChild(i);
                t.Find("_des").GetComponent<UILabel>().text = strs[i];
                t.gameObject.SetActive(true);
            }
            else
            {
                Transform t = GameObject.Instantiate(copy, Vector3.zero, Quaternion.identity);
                t.Find("_des").GetComponent<UILabel>().text = strs[i];
                // SetParent keeps the world position, so the local position and scale are reset to
                // place the clone at the grid's origin until Reposition lays it out.
                t.SetParent(Grid.transform);
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
            }
        }
        Grid.Reposition();
    }

    // 在Inventory_base 中的SourceX 会跳过 如Source1有值  2为0  3 为NULL  4为C 那  会读Source1 为0 然后跳过 所以
    // 需要从_inventoryItem  中判断  Source 直接截取
    private List<string> GetSources() {
        // Each slot is tested on its own and order is kept. For example, Source1 "A", Source2 "0",
        // Source3 "B" gives ["A","B"]. An empty result hides every source row.
        List<string> strs = new List<string>();
        if (_inventoryItem.Source1 != "0")
        {
            strs.Add(_inventoryItem.Source1);
        }
        if (_inventoryItem.Source2 != "0")
        {
            strs.Add(_inventoryItem.Source2);
        }
        if (_inventoryItem.Source3 != "0")
        {
            strs.Add(_inventoryItem.Source3);
        }
        if (_inventoryItem.Source4 != "0")
        {
            strs.Add(_inventoryItem.Source4);
        }
        return strs;
    }

}

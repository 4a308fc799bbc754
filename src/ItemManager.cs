/*
 * One bag row. The first refresh binds the row to an item from InventoryManager.InventoryItems,
 * caches the child widgets, sets the icon and grade, and hooks up the click. Later refreshes only
 * update the count text. A click opens the item detail scene and fills it through
 * InventoryProperty.InitWithId.
 */
using UnityEngine;
using DevelopEngine;

public class ItemManager : MonoBehaviour
{
    public InventoryItem InventoryItem;

    private UISprite _portraitSprite;
    private UILabel _numberLabel;
    private UIButton _propertyButton;

    private UISprite _gradeSprite;

    private bool _isInit = false;
    /// <summary>
    /// The id is used only on the first call; after that the row stays bound to that item, whatever
    /// id is passed.
    /// </summary>
    public void RefreshWithId(int id)
    {
        if (!_isInit)
        {
            InitWithId(id);
        }
        InitChanged();
    }

    public void RefreshWithIdCount(int id, int count)
    {
        if (!_isInit)
            InitWithId(id);

        // Shows the bare count, without the "X " prefix that InitChanged adds.
        _numberLabel.text = count.ToString();
    }

    void InitWithId(int id)
    {
        _isInit = true;
        InventoryItem = InventoryManager.InventoryItems[id];
        _portraitSprite = transform.Find("Portrait").GetComponent<UISprite>();
        _numberLabel = transform.Find("Number_Label").GetComponent<UILabel>();
        _gradeSprite = transform.Find("Grade").GetComponent<UISprite>();
        _propertyButton = GetComponent<UIButton>();
        // Added only once, under the _isInit guard, so repeated refreshes don't stack click
        // handlers.
        _propertyButton.onClick.Add(new EventDelegate(OnClickEvent));

        InitUnchanged();
    }

    void InitUnchanged()
    {
        _portraitSprite.spriteName = InventoryItem.IconImg;
        _gradeSprite.spriteName = ConstUtilities.Grades[InventoryItem.Grade];
    }

    void InitChanged()
    {
        _numberLabel.text = "X " + InventoryTransfer.GetCountWithId(InventoryItem.Id);
    }

    void OnClickEvent()
    {
        var inventoryPrp = MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_InventoryProperty").GetComponent<InventoryProperty>();
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_InventoryProperty", true);
        inventoryPrp.InitWithId(InventoryItem.Id);
    }

}

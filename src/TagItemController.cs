/*
 * One entry in the tag grid: shows the tag's icon, grade frame and held count, and forwards clicks
 * to TagController.OnItemChose.
 */
using UnityEngine;
public class TagItemController : MonoBehaviour {
    private UISprite _gradeSprite;
    private UISprite _portraitSprite;
    private UILabel _countValue;
    private UIButton _onClickButton;

    public int Id;

    private InventoryItem _inventoryItem;
    private void FindGameObject() {
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();
        _countValue = transform.Find("_countValue").GetComponent<UILabel>();
        _onClickButton = GetComponent<UIButton>();
    }

    private void RegisterEvent() {
        _onClickButton.onClick.Add(new EventDelegate(OnItemClickDown));
    }

    private void OnItemClickDown() {
        TagController.Instance.OnItemChose(this);
    }

    private bool _isInit;

    private void Init() {
        _isInit = true;
        FindGameObject();
        RegisterEvent();
        InitUnchanged();
    }

    /// <summary>
    /// Icon and grade come from the inventory item and are set only once, during the first
    /// InitWithId.
    /// </summary>
    private void InitUnchanged() {
        _portraitSprite.spriteName = _inventoryItem.IconImg;
        _gradeSprite.spriteName = ConstUtilities.Grades[_inventoryItem.Grade];
    }

    public void Refresh() {
        _countValue.text = "X " + InventoryTransfer.GetCountWithId(Id);
        RefreshActiveStatus();
    }

    /// <summary>
    /// Items with no copies left hide themselves here rather than being destroyed.
    /// </summary>
    private void RefreshActiveStatus() {
        if (InventoryTransfer.GetCountWithId(Id) <= 0) {
            gameObject.SetActive(false);
        }
        else {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// _inventoryItem is assigned before Init because InitUnchanged reads it. A later call with
    /// another id updates the count but not the icon or grade.
    /// </summary>
    public void InitWithId(int id) {
        Id = id;
        _inventoryItem = InventoryManager.InventoryItems[Id];
        if (_isInit == false) {
            Init();
        }
        Refresh();
    }
}

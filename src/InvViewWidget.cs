/*
 * Shows one inventory entry as an icon, a grade frame and an "X n" count label. RefreshWithIdCount
 * stores the id and finds the child widgets on the first call only. Each Ref method then reads the
 * item's config from InventoryManager.InventoryItems and its owned count from InventoryTransfer,
 * so the id must be a key in that dictionary.
 */
using UnityEngine;

public class InvViewWidget : MonoBehaviour
{
    private UISprite _portraitSprite;
    private UISprite _gradeSprite;
    private UILabel _countValue;

    private bool _isInit = false;
    private int _id = 0;
    private int _count = 0;

    private void FindGameObjects()
    {
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _countValue = transform.Find("_countValue").GetComponent<UILabel>();
    }

    private void Init()
    {
        if (_isInit)
            return;
        _isInit = true;
        FindGameObjects();
    }

    public void RefreshWithIdCount(int id, int count)
    {
        this._id = id;
        this._count = count;
        Init();
        RefGrade();
        RefCount();
        RefPortrait();
    }

    private void RefGrade()
    {
        _gradeSprite.spriteName = ConstUtilities.Grades[InventoryManager.InventoryItems[_id].Grade];
    }
    private void RefPortrait()
    {
        _portraitSprite.spriteName = InventoryManager.InventoryItems[_id].IconImg;
    }
    private void RefCount()
    {
        // The count shown comes from InventoryTransfer by id, not from the count argument stored
        // in _count.
        _countValue.text = "X " + InventoryTransfer.GetCountWithId(_id);
    }
}

/*
 * Drives one slot item under the instrument panel's Grid. The item's sibling index selects which
 * hole of the instrument it shows, and the item hides itself when that hole's type is None.
 * InitWithInstrumentId binds it to an instrument, finds widgets once, redraws it and clears its
 * toggle. Turning the toggle on for an owned instrument shows the mark, records the index on
 * InsComponentController.Instance and refreshes the tag view.
 */
using UnityEngine;

public class InsComponentItemController : MonoBehaviour
{
    private int _curChoseInsId;
    private InstrumentInfo _instrumentInfo;

    /// <summary>
    /// Read from the transform on each InitWithInstrumentId and used to index HoleTypes and
    /// HoleIds, so reordering the children changes which hole each item shows.
    /// </summary>
    private int _index;//当前Item所在的层级数

    private UISprite _gradeSprite;
    private UISprite _portraitSprite;
    private UIToggle _uiToggle;
    private GameObject _chose;
    private GameObject _cull; //未获得状态

    private bool isInit;

	public InsComponentItemController () {
		
	}

    /// <summary>
    /// 根据乐器ID初始化
    /// 在InitWithId中调用，有判断是否Init，如果调过了就不会再调，调过的话，就只会刷新某些数据
    /// </summary>
    /// <param name="id"></param>
	public void InitWithInstrumentId(int id)
    {
        _curChoseInsId = id;
        _index = transform.GetSiblingIndex();
        _instrumentInfo = InstrumentManager.Instance.InstrumentInfos[_curChoseInsId];

        if (!isInit)
        {
            Init();
        }

        Refresh();

        SetUiToggleStatus();
    }

    private void SetUiToggleStatus()
    {
        // Hides the mark directly as well, so it ends up off whether or not the toggle fires
        // onChange.
        _uiToggle.value = false;

        OnValueFalse();
    }

    private void FindGameObjects()
    {
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();
        _chose = transform.Find("_choseSprite").gameObject;
        _cull = transform.Find("_lock").gameObject;
        _uiToggle = GetComponent<UIToggle>();

        
    }

    void RegisterEvent()
    {
        _uiToggle.onChange.Add(new EventDelegate(OnValueChange));
    }

    void OnValueChange()
    {
        // Toggle changes are ignored while the instrument is not owned, so the mark and the
        // panel's chosen index stay as they were.
        if (!_instrumentInfo.IsHave)
        {
            return;

        }

        if (_uiToggle.value)
        {
            OnValueTrue();
        }
        else
        {
            OnValueFalse();
        }
    }

    /// <summary>
    /// 选中状态
    /// </summary>
    void OnValueTrue()
    {
        _chose.SetActive(true);
        // Records the chosen slot before the tag view is refreshed in OnComponentClick.
        InsComponentController.Instance.CurChoseComponentSiblingIndex = _index;

        OnComponentClick();
    }

    /// <summary>
    /// 取消选中状态
    /// </summary>
    void OnValueFalse()
    {
        _chose.SetActive(false);
    }

    /// <summary>
    /// 当该节点被选择时执行的函数
    /// </summary>
    void OnComponentClick()
    {
        InstrumentManager.Instance.InitToggleStatusWithToggle(InstrumentManager.Instance.TagToggle);
        TagController.Instance.Refresh();
    }

    private void Init()
    {
        isInit = true;
        FindGameObjects();
        RegisterEvent();
    }

    /// <summary>
    /// 刷新，切换乐器和合成乐理后要调用
    /// 如果刷新后隐藏了该节点，则不再刷新其余数据
    /// </summary>
    public void Refresh()
    {
        // RefreshActiveStatus runs first; a slot it hides skips the remaining steps.
        if (RefreshActiveStatus())
        {
            RefreshPortraitGrade();
            RefreshLockStatus();
            RefChoseStatus();
        }
    }



    /// <summary>
    /// 在切换乐器时初始化，取消选择状态
    /// </summary>
    private void RefChoseStatus()
    {
        _uiToggle.value = false;
    }

    private bool RefreshActiveStatus()
    {
        // HoleTypes must hold an entry at this item's sibling index, or this indexing throws.
        if (_instrumentInfo.HoleTypes[_index] == TagType.None)
        {
            gameObject.SetActive(false);
            return false;
        }
        else
        {
            gameObject.SetActive(true);
            return true;
        }
    }

    private void RefreshLockStatus()
    {
        if (_instrumentInfo.IsHave)
        {
            _cull.SetActive(false);
        }
        else
        {
            _cull.SetActive(true);
        }
    }

    private void RefreshPortraitGrade()
    {
        // An owned instrument with a filled hole shows that item's icon and grade. Otherwise the
        // slot shows grade 0's sprite and the icon for the hole's tag type.
        if (_instrumentInfo.IsHave && _instrumentInfo.HoleIds[_index] != 0)
        {
            InventoryItem item = InventoryManager.InventoryItems[_instrumentInfo.HoleIds[_index]];
            _portraitSprite.spriteName = item.IconImg;
            _gradeSprite.spriteName = ConstUtilities.GradesLittle[item.Grade];
        }
        else
        {
            _gradeSprite.spriteName = ConstUtilities.GradesLittle[0];
            _portraitSprite.spriteName = InstrumentInfo.TagList[(int)_instrumentInfo.HoleTypes[_index]];
        }
    }

}

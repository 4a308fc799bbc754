/*
 * Drives one row in the instrument list. InitWithId binds it to an id, finds the widgets and sets
 * the name once, then redraws the lock, equipped mark, level and score addition, and syncs the
 * toggle with InstrumentManager's chosen id. Turning the toggle on makes this instrument the
 * current one through SetCurIns and shows the highlight. Turning it off hides the highlight and
 * clears _lastValue.
 */
using UnityEngine;

public class InsItemController : MonoBehaviour
{
    public int CurInsId;
    private InstrumentInfo _instrumentInfo;

    private UILabel _nameValue;
    private GameObject _choseSprite;
    private UIToggle _uiToggle;
    private GameObject _eqp;
    private GameObject _lock;

    private UILabel _levelValue;
    private UILabel _scoreAdditionValue;

    /// <summary>
    /// Set when this row is chosen and cleared when it turns off. OnClick opens the property scene
    /// only while it is already set, so the first click merely sets it.
    /// </summary>
    private bool _lastValue;

    private bool isInit;
    private InventoryItem _inventoryItem;
	public InsItemController () {
		
	}

    public void InitWithId(int id)
    {
        CurInsId = id;
        _instrumentInfo = InstrumentManager.Instance.InstrumentInfos[CurInsId];

        if (!isInit)
        {
            Init();
        }


        Refesh();
        InitWithChoseId();
    }

    private void FindGameObjects()
    {
        _nameValue = transform.Find("_nameValue").GetComponent<UILabel>();
        _choseSprite = transform.Find("_choseSprite").gameObject;
        _uiToggle = GetComponent<UIToggle>();
        _eqp = transform.Find("_eqp").gameObject;
        _lock = transform.Find("_lock").gameObject;

        _levelValue = transform.Find("_levelValue").GetComponent<UILabel>();
        _scoreAdditionValue = transform.Find("_scoreAdditionValue").GetComponent<UILabel>();
        // The toggle starts off before its handler is registered.
        _uiToggle.value = false;
    }

    void RegisterEvent()
    {
        _uiToggle.onChange.Add(new EventDelegate(OnValueChange));
    }

    void OnClick()
    {
        if (_lastValue)
        {
            InventoryProperty inventryProperty = DevelopEngine.MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_InventoryProperty").GetComponent<InventoryProperty>();

            DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_InventoryProperty", true);

            inventryProperty.InitWithId(CurInsId);
        }
        else
        {
            _lastValue = true;
        }
    }

    void OnValueChange()
    {
        // Both checks read the value after the change, so exactly one branch runs.
        if (_uiToggle.value)
        {
            OnValueTrue();
        }
        if (!_uiToggle.value)
        {
            _lastValue = false;
            OnValueFalse();
        }
    }

    void OnValueTrue()
    {
        InstrumentManager.Instance.SetCurIns(CurInsId);
        _choseSprite.SetActive(true);
    }

    void OnValueFalse()//再次点击击收起
    {
        //点击隐藏
        _choseSprite.SetActive(false);
    }

    /// <summary>
    /// 切换标签时初始化
    /// </summary>
    void InitWithChoseId()
    {
        // Only the row matching the chosen id turns its toggle on. The other rows only hide the
        // highlight and leave their toggle as it is.
        if (CurInsId == InstrumentManager.Instance.CurChoseInsId)
        {
            _lastValue = true;
            _uiToggle.value = true;
            OnValueTrue();
        }
        else
        {
            OnValueFalse();
        }
    }

    private void Init()
    {
        isInit = true;
        FindGameObjects();
        RegisterEvent();

        InitUnchange();
    }

    /// <summary>
    /// 初始化基本不变的基本信息
    /// </summary>
    private void InitUnchange()
    {
        // Read only at first init, so later InitWithId calls with another id keep the first name.
        _inventoryItem = InventoryManager.InventoryItems[CurInsId];

        _nameValue.text = _inventoryItem.Name;
    }

    public void Refesh()
    {
        RefreshLockStatus();
        RefreshEqpStatus();
        RefreshLevel();
        RefreshScoreAddition();
    }

    private void RefreshLockStatus()
    {
        // Refesh runs this before RefreshEqpStatus, and InitWithId runs InitWithChoseId
        // afterwards, so those two set the equip mark and highlight back after this step turns all
        // children on or off.
        if (!_instrumentInfo.IsHave)
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(false);
            }
            _lock.SetActive(true);

            // Unowned rows show only the lock with this background and the name.
            _lock.GetComponent<UISprite>().spriteName = "PetLockBg";
            _nameValue.gameObject.SetActive(true);
        }
        else
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(true);
            }
            // Owned rows keep the lock object active as a backdrop with a different sprite.
            _lock.SetActive(true);
            _lock.GetComponent<UISprite>().spriteName = "diban_2";
        }
    }

    public void RefreshEqpStatus()
    {
        // The equip mark shows only on the row whose id matches the user's equipped instrumentId.
        if (LoginManager.Instance.userInfo.instrumentId == CurInsId)
        {
            _eqp.SetActive(true);
        }
        else
        {
            _eqp.SetActive(false);
        }
    }

    private void RefreshLevel()
    {
        _levelValue.text = "LV." + _instrumentInfo.Level.ToString();
    }

    private void RefreshScoreAddition()
    {
        // Shown as a percentage rounded up, so 0.051 becomes 6%.
        _scoreAdditionValue.text = Mathf.CeilToInt(InstrumentManager.Instance.GetScoreAdditionWithId(_instrumentInfo.Id) *100) + "%";
    }
}

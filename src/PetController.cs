/*
 * Shows one pet card in a selectable list. InitWithPetBaseInfoChildIndex binds a PetBaseInfo. On
 * the first call it finds widgets, hooks the toggle and sets the portrait and name from the
 * inventory item keyed by the pet Id. Each bind, and each RefreshWhen, matches the selection to
 * PetManager.CurId, then redraws the grade, the lock background and the equipped badge. Turning
 * the toggle on makes this pet PetManager's current id.
 */
using UnityEngine;
using BrareLix;
using LitJson;
using DevelopEngine;
public class PetController : MonoBehaviour
{
    public PetBaseInfo PetBaseInfo;
    UISprite _gradeSprite;
    UISprite _portraitSprite;

    UILabel _nameValue;
    GameObject _choseSprite;

    UIToggle _uiToggle;

    GameObject _eqp;
    GameObject _lock;

    /// <summary>
    /// True once this card is selected. OnClick opens the property view only when it is already
    /// true, so the first click selects and a later click opens.
    /// </summary>
    bool _lastValue;

    bool isInit = false;
    InventoryItem _inventoryItem;
    #region PublicFunction
    /// <summary>
    /// 外部调用，初始化
    /// </summary>
    public void InitWithPetBaseInfoChildIndex(PetBaseInfo petBaseInfo)
    {
        this.PetBaseInfo = petBaseInfo;
        if (!isInit)
        {
            Init();
        }
        InitWithChoseId(PetManager.Instance.CurId);
        Refesh();
    }
    public void RefreshWhen()
    {
        InitWithChoseId(PetManager.Instance.CurId);
        Refesh();
    }


    #endregion

    #region PrivateFunction

    void FindGameObjects()
    {
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();
        _nameValue = transform.Find("_nameValue").GetComponent<UILabel>();
        _choseSprite = transform.Find("_choseSprite").gameObject;
        _uiToggle = GetComponent<UIToggle>();
        _eqp = transform.Find("_eqp").gameObject;
        _lock = transform.Find("_lock").gameObject;
    }

    void RegisterEvent()
    {
        _uiToggle.onChange.Add(new EventDelegate(OnValueChange));
    }


    void OnClick()
    {
        if (_lastValue)
        {
            InventoryProperty _inventoryProperty = UIManager.Instance.GetUI<UIScene>(UISceneName.UIScene_InventoryProperty).GetComponent<InventoryProperty>();
            UIManager.Instance.SetVisible(UISceneName.UIScene_InventoryProperty, true);
            _inventoryProperty.InitWithId(PetBaseInfo.Id);
        }
        else
        {
            _lastValue = true;
        }
    }
    void OnValueChange()
    {
        if (_uiToggle.value)
        {
            OnValueTrue();
        }
        if (!_uiToggle.value)
        {
            // Cleared on deselect so the next click after reselecting selects again instead of
            // opening.
            _lastValue = false;
            OnValueFalse();
        }
    }
    /// <summary>
    /// 唤醒精灵
    /// </summary>
    void OnValueTrue()
    {
        PetManager.Instance.SetCurId(PetBaseInfo.Id);
        _choseSprite.SetActive(true);
    }
    void OnValueFalse()
    {
        _choseSprite.SetActive(false);
    }
    /// <summary>
    /// 刷新上场精灵ID
    /// </summary>
    void InitWithChoseId(int id)
    {
        // The card for the current id is marked selected with _lastValue set, so one click on it
        // opens its properties.
        if (PetBaseInfo.Id == id)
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

    void Init()
    {
        isInit = true;
        FindGameObjects();
        RegisterEvent();
        // Runs only on the first bind, so the portrait and name keep the first pet's values if the
        // component is rebound.
        InitUnchange();
    }
    void InitUnchange()
    {
        // The inventory dictionary is keyed by the pet's Id here, the same key passed to the
        // property view.
        _inventoryItem = InventoryManager.InventoryItems[PetBaseInfo.Id];
        _portraitSprite.spriteName = _inventoryItem.IconImg;
        _nameValue.text = _inventoryItem.Name;
    }
    public void Refesh()
    {
        RefreshGrade();
        RefreshLockStatus();
        RefreshEqpStatus();
    }
    void RefreshGrade()
    {
        // GradesLittle is indexed by the star-level grade that PetBaseInfo.RefreshStar reads.
        _gradeSprite.spriteName = ConstUtilities.GradesLittle[PetBaseInfo.Grade];
    }
    void RefreshLockStatus()
    {
        if (PetBaseInfo.IsHave)
        {
            _lock.GetComponent<UISprite>().spriteName = "liebiao";
        }
        else
        {
            _lock.GetComponent<UISprite>().spriteName = Data.PetLockBg;
        }
    }
    public void RefreshEqpStatus()
    {
        // An equipped pet not (yet) known as owned only hides the badge: the card may be drawn
        // before the pet data has arrived, so the user's equipped pet is left as it is.
        if (LoginManager.Instance.userInfo.petId == PetBaseInfo.Id)
        {
            if(!PetBaseInfo.IsHave)
            {
                _eqp.SetActive(false);
            }
            else
            {
                _eqp.SetActive(true);
            }
            
        }
        else
        {
            _eqp.SetActive(false);
        }
    }
    #endregion
}

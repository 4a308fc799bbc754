/*
 * Drives one of a pet's six part slots. InitWithPetBaseInfoChildIndex takes the slot number from
 * the object's sibling position and binds the shared PetBaseInfo. On the first call it finds the
 * child widgets and registers the click handler once. Refesh then works out an EqpStatus from the
 * pet's bought, equipped, inventory and coin state and shows the matching overlay. A click re-runs
 * Refesh and, by that status, equips the part, opens the blend or item-property scene, or shows a
 * purchase popup whose confirm runs Open. Open and Eqp set one PetInfo flag, queue an inventory
 * change, send the PetInfo to the cloud, queue refresh callbacks and call Execute.
 */
using UnityEngine;
using System;
using BrareLix;
using LitJson;
using DevelopEngine;
public class ComponentController : MonoBehaviour
{
    /// <summary>
    /// Shared pet data; Refesh reads IsHave, and the IsBuy, IsEqp, PartItemId and PartCost entries
    /// at _index.
    /// </summary>
    PetBaseInfo _petBaseInfo;
    /// <summary>
    /// The slot's sibling position selects which of the six parts this slot shows. Open and Eqp
    /// only set a flag for 0 to 5.
    /// </summary>
    int _index;
    UISprite _gradeSprite;
    UISprite _portraitSprite;
    UIButton _clickButton;

    GameObject _haveNone;
    GameObject _have;
    GameObject _canBlend;
    GameObject _cull;
    GameObject _purchase;
    GameObject _lock;

    /// <summary>
    /// Guards Init, so FindGameObjects and the onClick registration run only once per component,
    /// even when the slot is rebound to another pet.
    /// </summary>
    bool isInit = false;
    /// <summary>
    /// Status from the latest Refesh; OnChose branches on it.
    /// </summary>
    EqpStatus _eqpStatus;
    #region PublicFunction
    /// <summary>
    /// 外部调用，初始化
    /// </summary>
    public void InitWithPetBaseInfoChildIndex(PetBaseInfo petBaseInfo)
    {
        // Read on every call, so moving the slot in the hierarchy changes which part it shows at
        // the next bind.
        _index = transform.GetSiblingIndex();
        _petBaseInfo = petBaseInfo;
        if (!isInit)
        {
            Init();
        }
        // Must follow Init, because Refesh writes to the widgets that FindGameObjects looks up.
        Refesh();
    }


    #endregion

    #region PrivateFunction

    /// <summary>
    /// Each named child must exist. Transform.Find returns null for a missing name, and the chained
    /// call would then throw.
    /// </summary>
    void FindGameObjects()
    {
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();
        _haveNone = transform.Find("_plusNone").gameObject;
        _have = transform.Find("_plusHave").gameObject;
        _canBlend = transform.Find("_plusCanBlend").gameObject;
        _purchase = transform.Find("_purchase").gameObject;
        _lock = transform.Find("_lock").gameObject;
        _clickButton = GetComponent<UIButton>();
    }

    void RegisterEvent()
    {
        _clickButton.onClick.Add(new EventDelegate(OnChose));
    }

    #region Action
    /// <summary>
    /// Works out the slot's status afresh (coins spent on another slot change it), then acts on it.
    /// An equipped slot ignores clicks, and a slot on a pet the player does not own does nothing.
    /// </summary>
    void OnChose()
    {
        Refesh();
        if (_eqpStatus == EqpStatus.Eqped || _eqpStatus == EqpStatus.HaveNoPet)
        {
            return;
        }
        // Looked up only after the early return. When the pet is not owned, PetBaseInfo.Refresh
        // never fills PartItemId, so indexing it would fail.
        InventoryItem inventoryItem = InventoryManager.InventoryItems[_petBaseInfo.PartItemId[_index]];
        switch (_eqpStatus)
        {
            case EqpStatus.HaveNoPet:

                break;
            case EqpStatus.OpenAndHave:
                Eqp();
                break;
            case EqpStatus.OpenAndCanBlend:
                UIManager.Instance.SetVisible(UISceneName.UIScene_PropertyBlend, true);
                PropBlendManager.Instance.InitWithId(inventoryItem.Id, PetManager.Instance.RefreshBlend);
                break;
            case EqpStatus.OpenAndHavNone:
                UIManager.Instance.SetVisible(UISceneName.UIScene_InventoryProperty, true);
                InventoryProperty inventoryProperty = UIManager.Instance.GetUI<UIScene>(UISceneName.UIScene_InventoryProperty).GetComponent<InventoryProperty>();
                inventoryProperty.InitWithId(inventoryItem.Id);
                break;
            case EqpStatus.NotOpenEnoughCurrency:
                // The same popup id serves both currency cases; only the confirm callback differs.
                // Open charges coins and unlocks the part, while NoMoneyOpen only shows a text
                // message.
                BrareLix.PopupManager.Instance.PopupWithId(4, transform, Open, null, InventoryTransfer.CoinId, _petBaseInfo.PartCost[_index]);
                break;
            case EqpStatus.NotOpenNoCurrency:
                BrareLix.PopupManager.Instance.PopupWithId(4, transform, NoMoneyOpen, null, InventoryTransfer.CoinId, _petBaseInfo.PartCost[_index]);
                break;
            default:
                break;
        }
    }
    #endregion
    /// <summary>
    /// Confirm callback when coins are short. It only shows a popup text and changes no data.
    /// </summary>
    void NoMoneyOpen()
    {
        PopupText._instance.InstanceText("金币不足");
    }
    /// <summary>
    /// Unlocks this slot's part. The index picks the PetInfo flag, for example _index 2 sets
    /// BuyPart3 to 1.
    /// </summary>
    void Open()
    {
        //玩家付钱
        //更改数据
        //Exe
        PetInfo tInfo = PetInfoManager.Instance.GetPetInfo(_petBaseInfo.Id);
        switch (_index)
        {
            case 0:
                tInfo.BuyPart1 = 1;
                break;
            case 1:
                tInfo.BuyPart2 = 1;
                break;
            case 2:
                tInfo.BuyPart3 = 1;
                break;
            case 3:
                tInfo.BuyPart4 = 1;
                break;
            case 4:
                tInfo.BuyPart5 = 1;
                break;
            case 5:
                tInfo.BuyPart6 = 1;
                break;
            default:
                break;
        }
        // Deducts the part cost as a negative count, for example PartCost[2] = 500 queues -500
        // coins.
        InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.CoinId, -_petBaseInfo.PartCost[_index], false);
        InventoryTransfer.Instance.AdditionCallBack();
        // The cloud update is given ExeCallback. The callbacks are then queued in this order: pet
        // data refresh, manager unlock refresh, then this slot's Refesh.
        PetInfoManager.Instance.UpdatePetInfoCloud(tInfo, InventoryTransfer.Instance.ExeCallback);
        InventoryTransfer.Instance.AddCallback(RefreshDataCallback);
        InventoryTransfer.Instance.AddCallback(PetManager.Instance.RefreshWhenUnlockCompenent);
        InventoryTransfer.Instance.AddCallback(Refesh);
        InventoryTransfer.Instance.Execute(false);
    }

    /// <summary>
    /// Equips this slot's part by setting the matching EqpPartN flag and consuming one of the part
    /// item.
    /// </summary>
    void Eqp()
    {
        PetInfo tInfo = PetInfoManager.Instance.GetPetInfo(_petBaseInfo.Id);
        switch (_index)
        {
            case 0:
                tInfo.EqpPart1 = 1;
                break;
            case 1:
                tInfo.EqpPart2 = 1;
                break;
            case 2:
                tInfo.EqpPart3 = 1;
                break;
            case 3:
                tInfo.EqpPart4 = 1;
                break;
            case 4:
                tInfo.EqpPart5 = 1;
                break;
            case 5:
                tInfo.EqpPart6 = 1;
                break;
            default:
                break;
        }
        // Takes exactly one item of this part's id out of the inventory.
        InventoryTransfer.Instance.AddIdWithCount(_petBaseInfo.PartItemId[_index], -1, false);
        InventoryTransfer.Instance.AdditionCallBack();
        PetInfoManager.Instance.UpdatePetInfoCloud(tInfo, InventoryTransfer.Instance.ExeCallback);
        InventoryTransfer.Instance.AddCallback(RefreshDataCallback);
        // Unlike Open, this slot's Refesh is queued before the manager's equip refresh.
        InventoryTransfer.Instance.AddCallback(Refesh);
        InventoryTransfer.Instance.AddCallback(PetManager.Instance.RefreshWhenEqpCompenent);
        InventoryTransfer.Instance.Execute(false);

    }
    void RefreshDataCallback()
    {
        PetManager.Instance.RefreshPetDataWithId(_petBaseInfo.Id);
    }
    void Init()
    {
        isInit = true;
        FindGameObjects();
        RegisterEvent();
    }
    /// <summary>
    /// Hides all overlays and shows both sprites first, so each call starts from the same state. At
    /// most one branch then sets the status, in this precedence: equipped, bought and in stock,
    /// bought and blendable, bought and not blendable, not bought. Example: IsBuy 1, stock 0,
    /// CanBlend true gives OpenAndCanBlend. If IsBuy is neither 0 nor 1 and the part is not
    /// equipped, _eqpStatus keeps its previous value.
    /// </summary>
    public void Refesh()
    {
        _gradeSprite.gameObject.SetActive(true);
        _portraitSprite.gameObject.SetActive(true);
        _haveNone.SetActive(false);
        _have.SetActive(false);
        _canBlend.SetActive(false);
        _lock.SetActive(false);
        _purchase.SetActive(false);
        // Not owned: shows only the lock and returns before any part list is indexed.
        if (!_petBaseInfo.IsHave)
        {
            _eqpStatus = EqpStatus.HaveNoPet;
            _lock.SetActive(true);
            _gradeSprite.gameObject.SetActive(false);
            _portraitSprite.gameObject.SetActive(false);
            return;
        }
        InventoryItem tInventoryItem = InventoryManager.InventoryItems[_petBaseInfo.PartItemId[_index]];
        // The grade sprite name comes from GradesLittle, indexed by the part item's grade.
        _gradeSprite.spriteName = ConstUtilities.GradesLittle[tInventoryItem.Grade];
        _portraitSprite.spriteName = tInventoryItem.IconImg;

        // Equipped leaves every overlay hidden, with the grade and portrait visible.
        if (_petBaseInfo.IsEqp[_index] == 1)
        {
            _eqpStatus = EqpStatus.Eqped;
        }
        else if (_petBaseInfo.IsBuy[_index] == 1 && InventoryTransfer.GetCountWithId(tInventoryItem.Id) > 0)
        {
            _eqpStatus = EqpStatus.OpenAndHave;
            _have.SetActive(true);
        }
        else if (_petBaseInfo.IsBuy[_index] == 1 && PropBlendManager.CanBlend(tInventoryItem.Id))
        {
            _eqpStatus = EqpStatus.OpenAndCanBlend;
            _canBlend.SetActive(true);
        }
        else if (_petBaseInfo.IsBuy[_index] == 1 && !PropBlendManager.CanBlend(tInventoryItem.Id))
        {
            _eqpStatus = EqpStatus.OpenAndHavNone;
            _haveNone.SetActive(true);
        }
        else if (_petBaseInfo.IsBuy[_index] == 0)
        {
            // Strictly greater means an exact balance still counts as enough. Cost 300 with 300
            // coins gives NotOpenEnoughCurrency.
            if (_petBaseInfo.PartCost[_index] > InventoryTransfer.GetCountWithId(InventoryTransfer.CoinId))
            {
                _eqpStatus = EqpStatus.NotOpenNoCurrency;

            }
            else
            {
                _eqpStatus = EqpStatus.NotOpenEnoughCurrency;
            }
            // An unbought part hides its icon and shows the purchase overlay in both currency
            // cases.
            _gradeSprite.gameObject.SetActive(false);
            _portraitSprite.gameObject.SetActive(false);
            _purchase.SetActive(true);
        }

    }

    #endregion
}

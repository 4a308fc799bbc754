/*
 * Drives one reusable role card on a prefab. InitWithRoleId looks up the role's PlayerUpdateInfo
 * from CharUpdateManager and calls Refresh. Refresh binds the child nodes and the button click
 * once, then redraws the locked or unlocked section and the button from GradeStatus and
 * LevelStatus. A button press routes by grade status to a purchase popup, to an advance through
 * InventoryTransfer, or to the RolePropertyManager detail scene. cost and marketInfo are written
 * during a refresh and read by the purchase path, so a purchase spends the price from the last
 * refresh.
 */
using DevelopEngine;
using UnityEngine;
using ZenleRex;
using LitJson;

/// <summary>
/// /将角色挂载在Prefab上，复用
/// </summary>
public class RoleManager : MonoBehaviour
{

    /// <summary>
    /// Role key into CharUpdateManager.RoleInfos; it is also passed to the role animation
    /// controller on selection.
    /// </summary>
    public int Id { get; set; }
    private PlayerUpdateInfo _roleInfo; //角色基本信息

    private Transform _spotPos; //角色镜头注视点
    /// <summary>
    /// Section shown for roles that are not yet called, under both locked grade statuses; it holds
    /// its own name sprite.
    /// </summary>
    private GameObject Lock;
    /// <summary>
    /// Section shown for called roles; it holds the score, level and name.
    /// </summary>
    private GameObject NoLock;
    private UISprite _gradeSprite; //品质等级
    private UISprite _portraitSprite; //角色头像
    private UILabel _scoreValue; //评分
    private UISprite _nameSprite; //角色姓名
    private UILabel _levelValue; //等级

    private UIButton _updateButton; //点击按钮同样发生变化
    private UILabel _statusValue; //按钮文字显示状态
    private UISprite _needSprite; //按钮上需要的道具
    private UILabel _needValue; //按钮上需求的数量
    /// <summary>
    /// Shown only when CheckDiscount finds an offer; its _buyCount label shows the full,
    /// undiscounted price.
    /// </summary>
    private GameObject BuyLine;//购买特效

    /// <summary>
    /// Bound to the same _spotPos node as _spotPos; the shared circle light is parented here on
    /// selection.
    /// </summary>
    private Transform _lightRoot; //灯光根节点

    /// <summary>
    /// Guards Initialize. Without it, each Refresh would add another click delegate and the button
    /// would fire several times per press.
    /// </summary>
    private bool _isInit = false;

    //--购买角色
    private int cost;
    /// <summary>
    /// Offer found by the last CheckDiscount that matched; it stays unchanged when no offer
    /// matches.
    /// </summary>
    private MarketInfo marketInfo;

    /// <summary>
    /// Id must be a key of RoleInfos. The lookup happens before Refresh because every refresh step
    /// reads _roleInfo.
    /// </summary>
    public void InitWithRoleId(int id)
    {
        Id = id;
        _roleInfo = (CharUpdateManager.Instance.RoleInfos)[Id];
        Refresh();
    }

    /// <summary>
    /// Initialize comes first because the status and grade steps write to nodes it binds; after the
    /// first call it returns at once.
    /// </summary>
    public void Refresh()
    {
        Initialize();
        CheckRoleStatus();
        RefreshGrade();
    }

    /// <summary>
    /// Binds nodes by exact child names. Transform.Find returns null for a missing name, so the
    /// following GetComponent or gameObject access throws.
    /// </summary>
    private void FindGameObjet()
    {
        _spotPos = transform.Find("_spotPos").transform;
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();

        _updateButton = transform.Find("_updateButton").GetComponent<UIButton>();
        // Status, need sprite, need value and BuyLine are children of the button itself, not of
        // the card root.
        _statusValue = _updateButton.transform.Find("_statusValue").GetComponent<UILabel>();
        _needSprite = _updateButton.transform.Find("_needSprite").GetComponent<UISprite>();
        _needValue = _updateButton.transform.Find("_needValue").GetComponent<UILabel>();
        BuyLine = _updateButton.transform.Find("BuyLine").gameObject;

        Lock = transform.Find("Lock").gameObject;
        NoLock = transform.Find("NoLock").gameObject;
        // Score, level and name live under NoLock; the locked name sprite is looked up under Lock
        // when it is needed.
        _scoreValue = NoLock.transform.Find("_scoreValue").GetComponent<UILabel>();
        _levelValue = NoLock.transform.Find("_levelValue").GetComponent<UILabel>();
        _nameSprite = NoLock.transform.Find("_nameSprite").GetComponent<UISprite>();

        _lightRoot = transform.Find("_spotPos");
    }

    private void RegisterEvent()
    {
        _updateButton.onClick.Add(new EventDelegate(OnUpdateClickDown));
    }

    //角色面板上的内容主要包括三部分：升阶按钮区域，角色特效区域和角色升级，更换区域
    //初始化角色面板
    private void Initialize()
    {
        if (_isInit)
            return;
        _isInit = true;
        FindGameObjet();
        RegisterEvent();
        // Runs last so the portrait field is already bound; the portrait is set only this once per
        // card.
        InitUnchanged();
    }

    private void InitUnchanged()
    {
        _portraitSprite.spriteName = _roleInfo.FullPortrait;
    }

    private void RefreshGrade()
    {
        // Grade indexes RoleGrades and must exist there.
        _gradeSprite.spriteName = RoleCons.RoleGrades[_roleInfo.Grade];
    }

    private void RefreshCallName()
    {
        _nameSprite.spriteName = RoleCons.RoleNames[_roleInfo.Id];
        _nameSprite.MakePixelPerfect();
    }

    private void RefreshLevel()
    {
        _levelValue.text = "LV." + _roleInfo.Level;
    }

    private void RefreshScoreAddition()
    {
        // The addition is a fraction scaled to percent and truncated by the int cast: 0.257
        // becomes 25.7, then 25, shown as 25%.
        var scoreAddition = (int)(CharUpdateManager.Instance.GetScoreAddtionWithId(_roleInfo.Id) * 100);

        _scoreValue.text = scoreAddition + "%";
    }
    //已召唤的角色
    private void CheckWhenCall()
    {
        // CheckRoleStatus has just hidden both sections, so only this one ends up visible.
        NoLock.SetActive(true);
        RefreshScoreAddition();
        RefreshLevel();
        RefreshCallName();
    }

    private void RefreshNoLockName()
    {
        // Looks up the name sprite under Lock on each call instead of caching it, then sizes it to
        // its sprite with MakePixelPerfect.
        UISprite nameSprite = Lock.transform.Find("_nameSprite").GetComponent<UISprite>();
        nameSprite.spriteName = RoleCons.RoleNames[_roleInfo.Id];
        nameSprite.MakePixelPerfect();
    }

    private void CheckWhenNoCall()
    {
        // Locked section, used for both LOCK_NOCALL and LOCK_CALL.
        Lock.SetActive(true);
        RefreshNoLockName();
    }
    //检查角色状态 
    private void CheckRoleStatus()
    {
        // Resets every element to a default first because the card is reused across refreshes;
        // each case below overrides only what differs.
        Lock.SetActive(false);
        NoLock.SetActive(false);
        BuyLine.SetActive(false);

        _updateButton.normalSprite = "btn_lingqu_d";
        _needValue.color = Color.white;
        _needSprite.color = Color.white;
        _needSprite.spriteName = InventoryTransfer.CoinSpriteName;
        _statusValue.color = Color.white;

        _statusValue.text = "升级";
        ConstUtilities.SetButtonEnable(_updateButton);

        switch (_roleInfo.GradeStatus)
        {
            case RoleGradeStatus.LOCK_NOCALL:
                CheckWhenNoCall();
                _updateButton.normalSprite = "btn_huang_zhong";
                _statusValue.text = "购买";
                // CheckDiscount also stores the matching offer in marketInfo, which the next lines
                // read.
                if(CheckDiscount())
                {
                    BuyLine.SetActive(true);
                    UILabel info= BuyLine.transform.Find("_buyCount").GetComponent<UILabel>();
                    int num = CommodityManager.Instance.CommodityDict[marketInfo.cargoId].cost;
                    info.text = num.ToString();
                    // The discounted price is rounded to the nearest integer. A full cost of 100
                    // with disCount 0.75 gives 75, while BuyLine shows 100.
                    cost = Mathf.RoundToInt(CommodityManager.Instance.CommodityDict[marketInfo.cargoId].cost * (float)marketInfo.disCount);
                }
                else
                {
                    // With no offer, the price comes from the role's own CargoId commodity.
                    cost = CommodityManager.Instance.CommodityDict[_roleInfo.CargoId].cost;
                }
                _needSprite.spriteName = InventoryTransfer.DiaSpriteName;
                _needValue.text = cost.ToString();
                // Passes the negative cost to ask whether the diamond balance can take the
                // deduction; the text turns red when it cannot.
                _needValue.color = InventoryTransfer.IsEnoughWithId(InventoryTransfer.DiaId, -cost) ? Color.white : Color.red;
                break;
            case RoleGradeStatus.LOCK_CALL:
                CheckWhenNoCall();
                _updateButton.normalSprite = "btn_huang_zhong";
                _statusValue.text = "购买";
                _needSprite.spriteName = InventoryManager.InventoryItems[_roleInfo.DebrisId].IconImg;
                _needValue.text = _roleInfo.AdvanceDebrisNum.ToString();
                _needValue.color = InventoryTransfer.IsEnoughWithId(InventoryTransfer.DiaId,  -cost) ? Color.white : Color.red;
                break;
            case RoleGradeStatus.CAN_ADVACNCE:
                CheckWhenCall();
                _statusValue.text = "进阶";
                // The advance cost is shown as the role's debris icon and the required debris
                // count.
                _needSprite.spriteName = InventoryManager.InventoryItems[_roleInfo.DebrisId].IconImg;
                _needValue.text = _roleInfo.AdvanceDebrisNum.ToString();
                break;
            default:
                CheckWhenCall();
                // Called roles that are not ready to advance get a button that depends on the
                // level status.
                switch (_roleInfo.LevelStatus)
                {
                    case RoleLevelStatus.NOSCALE_UPDATE:
                        _needSprite.spriteName = InventoryManager.InventoryItems[_roleInfo.DebrisId].IconImg;
                        _needValue.text = _roleInfo.AdvanceDebrisNum.ToString();
                        // Not enough debris: the count is red and the button is disabled.
                        _needValue.color = Color.red;
                        _statusValue.text = "进阶";
                        ConstUtilities.SetButtonDisable(_updateButton);
                        break;
                    case RoleLevelStatus.UPDATETOP:
                        // At max level the need icon and count are hidden.
                        _needSprite.gameObject.SetActive(false);
                        _needValue.gameObject.SetActive(false);
                        _statusValue.text = "满级";
                        break;
                    case RoleLevelStatus.CAN_UPDATE:
                        _needSprite.spriteName = InventoryTransfer.CoinSpriteName;
                        _needValue.text = _roleInfo.UpdateMoney.ToString();
                        _statusValue.text = "升级";
                        break;
                    // Remaining level statuses show the coin cost greyed and in red, with the
                    // button disabled.
                    default:
                        _needSprite.spriteName = InventoryTransfer.CoinSpriteName;
                        _needSprite.color = ConstUtilities.DisableColor;
                        _needValue.text = _roleInfo.UpdateMoney.ToString();
                        _needValue.color = Color.red;
                        _statusValue.text = "升级";
                        ConstUtilities.SetButtonDisable(_updateButton);
                        break;
                }
                break;
        }
    }

    private void OnUpdateClickDown()
    {
        // Routes by the same grade status CheckRoleStatus used, so the action matches the label
        // drawn at the last refresh.
        switch (_roleInfo.GradeStatus)
        {
            case RoleGradeStatus.LOCK_NOCALL:
                // Both branches open the same popup; any discount is already folded into cost by
                // CheckRoleStatus.
                if (CheckDiscount())
                {
                    // The popup clears its static event on confirm and on cancel, so only this
                    // role's PurchaseRole runs on the next confirm.
                    BuyGoodsPopup.BuyObjectIsOkDe += new BuyGoodsPopup.BuyObjectIsOkDelegate(PurchaseRole);
                    BuyGoodsPopup.Instance.BuyGoodsInit("goumaijiaose", UserInfoType.roleType, cost, "zuanshi", "此角色", false);
                }
                else
                {
                    BuyGoodsPopup.BuyObjectIsOkDe += new BuyGoodsPopup.BuyObjectIsOkDelegate(PurchaseRole);
                    BuyGoodsPopup.Instance.BuyGoodsInit("goumaijiaose", UserInfoType.roleType, cost, "zuanshi", "此角色", false);
                }
                break;
            case RoleGradeStatus.LOCK_CALL:
                // The advance and the selection callback are set up before Execute(false), so
                // selection follows the advance.
                CharUpdateManager.Instance.AdvanceAction(_roleInfo.Id);
                InventoryTransfer.Instance.AddCallback(SelectCurRole);
                InventoryTransfer.Instance.Execute(false);
                break;
            default:
                // Called roles open the property scene; InitWithRoleId fills it for this role
                // before it is made visible.
                UIScene sceneBer = DevelopEngine.MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_RoleProperty");
                RolePropertyManager rolePropertyManager = sceneBer.GetComponent<RolePropertyManager>();
                rolePropertyManager.InitWithRoleId(_roleInfo.Id);
                DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_RoleProperty", true);
                break;
        }
    }
    //购买特惠角色
    private bool CheckDiscount()
    {
        // Takes the first offer, in enumeration order, whose cargo matches this role and whose tag
        // is 1; marketInfo is set only on a match.
        foreach (var market in MarketManager.Instance.m_marketInfo)
        {
            if (market.Value.cargoId == _roleInfo.CargoId && market.Value.tag == 1)
            {
                marketInfo = market.Value;
                return true;
            }
        }
        return false;
    }
    //选中当前角色
    private void SelectCurRole()
    {
        CharUpdateManager.Instance.SelectRoleWithId(_roleInfo.Id, true);
    }
    //点击面板之后选中当前角色
    public void OnRoleSelect()
    {
        // Moves the single shared circle light onto this card, then starts this role's animation.
        SetCircleLightStatus(CharUpdateManager.Instance.CircleLightSprite);
        RoleAnimation();
    }

    public void OnRoleUnselect()
    {
    }

    private void SetCircleLightStatus(GameObject light)
    {
        // SetParent keeps the world position, so localPosition is zeroed afterwards to centre the
        // light on _lightRoot.
        light.transform.SetParent(_lightRoot);
        light.transform.localPosition = Vector3.zero;
    }

    private void OnClick()
    {
        // Locked, uncalled roles open the purchase popup and return without selecting; selection
        // happens in PurchaseCallback after a purchase.
        if (_roleInfo.GradeStatus == RoleGradeStatus.LOCK_NOCALL)
        {
            BuyGoodsPopup.BuyObjectIsOkDe += new BuyGoodsPopup.BuyObjectIsOkDelegate(PurchaseRole);
            BuyGoodsPopup.Instance.BuyGoodsInit("goumaijiaose", UserInfoType.roleType, cost, "zuanshi", "此角色", false);
            return;
        }
        // A called but locked role is advanced first, then falls through to selection like every
        // other status.
        if (_roleInfo.GradeStatus == RoleGradeStatus.LOCK_CALL)
        {
            CharUpdateManager.Instance.AdvanceAction(_roleInfo.Id);
            InventoryTransfer.Instance.Execute(false);
        }
        SelectCurRole();
    }
    //购买回调函数,在购买角色通用弹窗中调用
    private void PurchaseRole() 
    {
        // Deducts cost in diamonds, registers the role grant and the analytics report as
        // callbacks, then runs the transfer.
        InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.DiaId, -cost, false);
        InventoryTransfer.Instance.AddCallback(PurchaseCallback);
        InventoryTransfer.Instance.AddCallback(TalkingData);
        InventoryTransfer.Instance.Execute(false);
    }
    //talkingdata统计
    private void TalkingData()
    {
        // Reports one purchase paid with cost diamonds.
        Engin_TalkingDataGA.Instance.OnUseInventedBi(UseInventedBi_Type.BuyProp, 1, cost);
    }
    private void PurchaseCallback()
    {
        // Grants the role and selects it, then calls Execute(false) once more.
        CharUpdateManager.Instance.BuyRole(_roleInfo.Id);
        SelectCurRole();
        InventoryTransfer.Instance.Execute(false);

    }
    //角色动画播放
    private void RoleAnimation()
    {
        // Hands Id and the portrait's transform to RoleAnimationController.
        RoleAnimationController.Instance.SetCurRoleWithId(Id, _portraitSprite.transform);
    }
}

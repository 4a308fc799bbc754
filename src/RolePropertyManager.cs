/*
 * Fills and updates the role detail panel. InitWithRoleId looks up the role's PlayerUpdateInfo and
 * binds the nodes and button once. It then writes the portrait, name and description, followed by
 * the stats and the button state. A button press advances or levels the role through
 * CharUpdateManager and InventoryTransfer, with RefreshOnUpdate as the callback. That callback
 * redraws the button, pulses the stat labels and writes the new values when the life label's tween
 * finishes forward. It also shows the per-level gains for one second; statuses that cannot proceed
 * show a popup text instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DevelopEngine;

public class RolePropertyManager : MonoBehaviour {

    /// <summary>
    /// Role key into CharUpdateManager.RoleInfos, set by InitWithRoleId.
    /// </summary>
    public int Id { get; set; }
    private PlayerUpdateInfo _roleInfo; //角色基本信息

    private UISprite _gradeSprite; //品质等级
    private UISprite _portraitSprite; //角色头像
    private UILabel _nameValue; //姓名
    private UILabel _levelValue; //等级
    private UILabel _roleDes;//角色描述

    private UIButton _updateButton; //点击按钮同样发生变化
    private UILabel _statusValue; //按钮文字显示状态
    private UISprite _needSprite; //按钮上需要的道具
    private UILabel _needValue; //按钮上需求的数量

    private UILabel _lifeValue;
    private UILabel _atkValue;
    private UILabel _ccValue;
    private UILabel _lifeUpValue; //生命升级显示
    private UILabel _atkUpValue; //攻击升级显示
    private UILabel _ccUpValue; //暴击升级显示

    /// <summary>
    /// Guards Initialize so nodes are bound and the click delegate is added only once per panel.
    /// </summary>
    private bool _isInit = false;

    /// <summary>
    /// Called by RoleManager before it makes this scene visible. Initialize must precede the other
    /// two steps because they write to the nodes it binds.
    /// </summary>
    public void InitWithRoleId(int id)
    {
        Id = id;
        _roleInfo = (CharUpdateManager.Instance.RoleInfos)[Id];
        
        Initialize();
        InitUnchanged();
        RefreshWhenInit();
    }

    /// <summary>
    /// Redraws the stats and the button without touching the portrait, name or description.
    /// </summary>
    public void RefreshWhenInit()
    {
        RefreshProperties();
        CheckUpdateStatus();
    }

    /// <summary>
    /// Paths are relative to this object; a missing node makes Transform.Find return null and the
    /// following GetComponent throw.
    /// </summary>
    private void FindGameObjet()
    {
        _portraitSprite = transform.Find("PanelContainer/_portraitSprite").GetComponent<UISprite>();
        _levelValue = transform.Find("PanelContainer/_levelValue").GetComponent<UILabel>();
        _nameValue = transform.Find("PanelContainer/_nameValue").GetComponent<UILabel>();

        _updateButton = transform.Find("PanelContainer/_updateButton").GetComponent<UIButton>();
        _statusValue = _updateButton.transform.Find("_statusValue").GetComponent<UILabel>();
        _needSprite = _updateButton.transform.Find("_needSprite").GetComponent<UISprite>();
        _needValue = _updateButton.transform.Find("_needValue").GetComponent<UILabel>();

        _roleDes = transform.Find("PanelContainer/_roleDes").GetComponent<UILabel>();

        _lifeValue = transform.Find("PanelContainer/BasicProperty/LifeContainer/_lifeValue").GetComponent<UILabel>();
        _lifeUpValue = transform.Find("PanelContainer/BasicProperty/LifeContainer/_lifeUpValue").GetComponent<UILabel>();
        _atkValue = transform.Find("PanelContainer/BasicProperty/AttackContainer/_atkValue").GetComponent<UILabel>();
        _atkUpValue = transform.Find("PanelContainer/BasicProperty/AttackContainer/_atkUpValue").GetComponent<UILabel>();
        _ccValue = transform.Find("PanelContainer/BasicProperty/CCContainer/_ccValue").GetComponent<UILabel>();
        _ccUpValue = transform.Find("PanelContainer/BasicProperty/CCContainer/_ccUpValue").GetComponent<UILabel>();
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
    }

    /// <summary>
    /// Unlike the role card, this runs on every InitWithRoleId because the one panel is reused for
    /// different roles.
    /// </summary>
    private void InitUnchanged()
    {
        _portraitSprite.spriteName = _roleInfo.HeadPortrait;
        _portraitSprite.MakePixelPerfect();
        _nameValue.text = _roleInfo.Name;
        _roleDes.text = _roleInfo.Des;
    }

    /// <summary>
    /// Growth labels start hidden; RefreshBasePropGrowth shows them briefly after an upgrade.
    /// </summary>
    private void RefreshProperties()
    {
        _levelValue.text = "LV." + _roleInfo.Level;
        _lifeValue.text = _roleInfo.HP.ToString();
        _atkValue.text = _roleInfo.ATK.ToString();
        _ccValue.text = _roleInfo.CC.ToString();
        _lifeUpValue.gameObject.SetActive(false);
        _atkUpValue.gameObject.SetActive(false);
        _ccUpValue.gameObject.SetActive(false);
    }

    //检查角色状态 
    private void CheckUpdateStatus()
    {
        // Resets all button parts before the status switch overrides them, including reactivating
        // the need icon and count that the max-level case hides.
        _updateButton.normalSprite = "btn_lv_da";
        _needValue.color = Color.white;
        _needSprite.color = Color.white;
        _needSprite.gameObject.SetActive(true);
        _needValue.gameObject.SetActive(true);
        _needSprite.spriteName = InventoryTransfer.CoinSpriteName;
        _statusValue.color = Color.white;

        _statusValue.text = "升级";
        ConstUtilities.SetButtonEnable(_updateButton);

        switch (_roleInfo.GradeStatus)
        {
            // Locked roles keep the default look, and OnUpdateClickDown ignores them too.
            case RoleGradeStatus.LOCK_NOCALL:
                break;
            case RoleGradeStatus.LOCK_CALL:
                break;
            case RoleGradeStatus.CAN_ADVACNCE:
                // The advance is shown as the debris icon and the required debris count.
                _statusValue.text = "合成";
                _needSprite.spriteName = InventoryManager.InventoryItems[_roleInfo.DebrisId].IconImg;
                _needValue.text = _roleInfo.AdvanceDebrisNum.ToString();
                break;
            default:
                switch (_roleInfo.LevelStatus)
                {
                    // Too few debris: the debris cost is shown and the button is disabled.
                    case RoleLevelStatus.NOSCALE_UPDATE:
                        _needSprite.spriteName = InventoryManager.InventoryItems[_roleInfo.DebrisId].IconImg;
                        _needValue.text = _roleInfo.AdvanceDebrisNum.ToString();
   
                        _statusValue.text = "进阶";
                        ConstUtilities.SetButtonDisable(_updateButton);
                        break;
                    case RoleLevelStatus.UPDATETOP:
                        _needSprite.gameObject.SetActive(false);
                        _needValue.gameObject.SetActive(false);
                        _statusValue.text = "满级";
                        break;
                    case RoleLevelStatus.CAN_UPDATE:
                        _needSprite.spriteName = InventoryTransfer.CoinSpriteName;
                        _needValue.text = _roleInfo.UpdateMoney.ToString();
                        _statusValue.text = "升级";
                        break;
                    // Other level statuses, such as lacking gold or diamonds, grey the coin and
                    // disable the button.
                    default:
                        _needSprite.spriteName = InventoryTransfer.CoinSpriteName;
                        _needSprite.color = ConstUtilities.DisableColor;
                        _needValue.text = _roleInfo.UpdateMoney.ToString();
                        _statusValue.text = "升级";
                        ConstUtilities.SetButtonDisable(_updateButton);
                        break;
                }
                break;
        }
    }

    private void OnUpdateClickDown()
    {
        // Same status split as CheckUpdateStatus; only CAN_ADVACNCE and CAN_UPDATE change role
        // data.
        switch (_roleInfo.GradeStatus)
        {
            case RoleGradeStatus.LOCK_NOCALL:
                break;
            case RoleGradeStatus.LOCK_CALL:
                break;
            case RoleGradeStatus.CAN_ADVACNCE:
                // The action and the callback are set up before Execute(false), so RefreshOnUpdate
                // redraws the panel after the change.
                CharUpdateManager.Instance.AdvanceAction(_roleInfo.Id);
                InventoryTransfer.Instance.AddCallback(RefreshOnUpdate);
                InventoryTransfer.Instance.Execute(false);
                break;
            default:
                switch (_roleInfo.LevelStatus)
                {
                    case RoleLevelStatus.CAN_UPDATE:
                        CharUpdateManager.Instance.UpdateAction(_roleInfo.Id);
                        InventoryTransfer.Instance.AddCallback(RefreshOnUpdate);
                        InventoryTransfer.Instance.Execute(false);
                        break;
                    case RoleLevelStatus.NOMONEY_UPDATE:
                        // Statuses that cannot upgrade only show a popup message.
                        PopupText._instance.InstanceText("金币不足，请先购买金币");
                        break;
                    case RoleLevelStatus.NODIAMOND_UPDATE:
                        PopupText._instance.InstanceText("钻石不足，需先购买");
                        break;
                    case RoleLevelStatus.NOSCALE_UPDATE:
                        PopupText._instance.InstanceText("碎片不足，请先获得足够的碎片进阶");
                        break;
                    case RoleLevelStatus.UPDATETOP:
                        PopupText._instance.InstanceText("角色满级");
                        break;
                    default:
                        // Any other level status is only logged.
                        Debug.Log("不能升级机制出错");
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Redraws the button first, then starts the pulse that writes the new values, then shows the
    /// gain labels.
    /// </summary>
    private void RefreshOnUpdate()
    {
        CheckUpdateStatus();
        RefreshBaseProp();
        RefreshBasePropGrowth();
    }

    //刷新基础属性
    private void RefreshBaseProp()
    {
        // Each tween's onFinished is cleared before new callbacks are added, so repeated upgrades
        // do not stack them. Only the life tween writes the new values when it finishes forward,
        // then it plays back.
        TweenScale tween = _lifeValue.GetComponent<TweenScale>();
        tween.onFinished.Clear();
        tween.AddOnFinished(ActionWhenMax);
        tween.AddOnFinished(tween.PlayReverse);
        tween.PlayForward();

        tween = _atkValue.GetComponent<TweenScale>();
        tween.onFinished.Clear();
        // Attack and crit labels only pulse; their text is written by the life tween's callback.
        tween.AddOnFinished(tween.PlayReverse);
        tween.PlayForward();

        tween = _ccValue.GetComponent<TweenScale>();
        tween.onFinished.Clear();
        tween.AddOnFinished(tween.PlayReverse);
        tween.PlayForward();
    }

    /// <summary>
    /// Writes the level and all three stats together, so the labels change while enlarged.
    /// </summary>
    private void ActionWhenMax()
    {
        _levelValue.text = "LV." + _roleInfo.Level;
        _lifeValue.text = _roleInfo.HP.ToString();
        _atkValue.text = _roleInfo.ATK.ToString();
        _ccValue.text = _roleInfo.CC.ToString();
    }

    private void RefreshBasePropGrowth()
    {
        _lifeUpValue.gameObject.SetActive(true);
        _atkUpValue.gameObject.SetActive(true);
        _ccUpValue.gameObject.SetActive(true);

        // Gains stay 0 at level 1, since there is no previous row.
        int addLife = 0;
        int addAtk = 0;
        int addCC = 0;
        if (_roleInfo.Level > 1)
        {
            // The role's row in rolein names its level table, whose rows are keyed by level as a
            // string. For example, hp 1200 at level 4 and 1350 at level 5 give a life gain of 150.
            string parames = ConfigPool.Instance.GetConfigValue("rolein", _roleInfo.Id.ToString(), "Lvtable").ToString();
            // int.Parse throws FormatException if a table value is not an integer.
            int beforeLife = int.Parse((ConfigPool.Instance.GetConfigValue(parames, (_roleInfo.Level - 1).ToString(), "hp")).ToString());
            int afterLife = int.Parse(ConfigPool.Instance.GetConfigValue(parames, _roleInfo.Level.ToString(), "hp").ToString());
            addLife = afterLife - beforeLife;

            int beforeAtk = int.Parse((ConfigPool.Instance.GetConfigValue(parames, (_roleInfo.Level - 1).ToString(), "atk")).ToString());
            int afterAtk = int.Parse(ConfigPool.Instance.GetConfigValue(parames, _roleInfo.Level.ToString(), "atk").ToString());
            addAtk = afterAtk - beforeAtk;

            int beforeCC = int.Parse((ConfigPool.Instance.GetConfigValue(parames, (_roleInfo.Level - 1).ToString(), "cc")).ToString());
            int afterCC = int.Parse(ConfigPool.Instance.GetConfigValue(parames, _roleInfo.Level.ToString(), "cc").ToString());
            addCC = afterCC - beforeCC;
        }
        _lifeUpValue.text = addLife.ToString();
        _atkUpValue.text = addAtk.ToString();
        _ccUpValue.text = addCC.ToString();
        // WaitForSeconds counts scaled time, so the gain labels stay up while timeScale is 0.
        StartCoroutine(HideBasePropGrowth());
    }

    private IEnumerator HideBasePropGrowth()
    {
        yield return new WaitForSeconds(1);
        _lifeUpValue.gameObject.SetActive(false);
        _atkUpValue.gameObject.SetActive(false);
        _ccUpValue.gameObject.SetActive(false);
    }
}

/*
 * Drives the detail panel for one instrument. InitWithId looks up the instrument's InstrumentInfo
 * in InstrumentManager. On the first call only, it finds the child widgets and wires the button
 * events. It then fills the labels, the reputation bar, the lock cover, the slot items under Grid
 * and a freshly spawned nature effect. Refresh repeats those drawing steps for the id already
 * held, and slot items report the chosen slot back through the static Instance. Each press of the
 * charge button spends 100 reputation, raises the level once the stored amount would reach the
 * cost, and queues the save through InventoryTransfer before UpdateCallback redraws.
 */
using UnityEngine;
using System.Collections.Generic;

public class InsComponentController : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so Instance returns whichever panel woke last and is null before any has
    /// woken.
    /// </summary>
    private static InsComponentController _instance;
    private const string NatureEffectPath = "Prefabs/Effect/yueqi/";
    /// <summary>
    /// Maps an instrument id to its nature effect prefab name. RefreshNatureEffect indexes it with
    /// CurId, so an id without an entry makes that lookup throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<int, string> NatureEffectName;

    public const string UpdateEffectPath = "Prefabs/Effect/jinjie/";
    /// <summary>
    /// Maps an instrument grade to the prefab played on grade-up; the keys are grades 2 through 5.
    /// </summary>
    public static Dictionary<int, string> UpdateEffectName;

    private UISprite _gradeSprite;
    private UISprite _portraitSprite;
    private UILabel _nameValue;
    private UILabel _totalAdditionScoreValue;//总分数加成
    private UILabel _curScoreAdditionValue;//当前手动分数的加成
    private UILabel _curLifeAdditionValue;//当前生命的加成
    private UILabel _curCritAdditionValue;//当前暴击的加成

    private UILabel _reputationValue;//声望

    private UILabel _orderValue;//拥有数量与总数的标记


    private UILabel _levelValue;
    private UIButton _updatebutton;//充能按钮
    private UIProgressBar _repProgressBar;//声望条
    private UILabel _repProgressValue;


    private Transform _componentTransform;
    private Transform NatureEffectRoot;
    private Transform UpdateEffectRoot;

    private GameObject _lock;//未获得状态

    private UIButton _portraitButton;

    /// <summary>
    /// Sibling index of the chosen slot item in Grid. The value -1 means none, and InitWithId
    /// resets it to -1 on every instrument switch.
    /// </summary>
    private int _curIndex = -1;

    /// <summary>
    /// Guards the one-time widget lookup and event wiring done by Init.
    /// </summary>
    private bool _isInit;

    private InstrumentInfo _instrumentInfo;

    /// <summary>
    /// Slot items collected from Grid's children the first time they are needed, then reused for
    /// every later instrument.
    /// </summary>
    private InsComponentItemController[] components;

    static InsComponentController()
    {
        NatureEffectName = new Dictionary<int, string>();
        NatureEffectName.Add(501001, "primary_fire_musical");
        NatureEffectName.Add(501002, "primary_ice_musical");
        NatureEffectName.Add(501003, "primary_thunder_musical");
        NatureEffectName.Add(501011, "rarity_fire_musical");
        NatureEffectName.Add(501012, "rarity_ice_musical");
        NatureEffectName.Add(501013, "rarity_thunder_musical");
        NatureEffectName.Add(501021, "legend_fire_musical");
        NatureEffectName.Add(501022, "legend_ice_musical");
        NatureEffectName.Add(501023, "legend_thunder_musical");

        UpdateEffectName = new Dictionary<int, string>();
        UpdateEffectName.Add(2, "effect_yueqi_green");
        UpdateEffectName.Add(3, "effect_yueqi_blue");
        UpdateEffectName.Add(4, "effect_yueqi_purple");
        UpdateEffectName.Add(5, "effect_yueqi_orange");
    }

    /// <summary>
    /// Recomputed only by RefreshUpdateStatus. OnUpdate and RefershReputationProgress read it, so
    /// it must be refreshed for the current instrument before they run.
    /// </summary>
    private EnergyStatus _energyStatus;

    private void Awake()
    {
        _instance = this;
    }

    public static InsComponentController Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Finds each widget by its child name under this panel. If a child is renamed or missing, Find
    /// returns null and the GetComponent call after it throws.
    /// </summary>
    private void FindGameObject()
    {
        _nameValue = transform.Find("_nameValue").GetComponent<UILabel>();
        _gradeSprite = transform.Find("_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("_portraitSprite").GetComponent<UISprite>();
        _portraitButton = _portraitSprite.GetComponent<UIButton>();
        _totalAdditionScoreValue = transform.Find("_totalAdditionScoreValue").GetComponent<UILabel>();
        _curScoreAdditionValue = transform.Find("_curScoreAdditionValue").GetComponent<UILabel>();
        _curLifeAdditionValue = transform.Find("_curLifeAdditionValue").GetComponent<UILabel>();
        _curCritAdditionValue = transform.Find("_curCritAdditionValue").GetComponent<UILabel>();

        _reputationValue = transform.Find("_reputationValue").GetComponent<UILabel>();
        _orderValue = transform.Find("_orderValue").GetComponent<UILabel>();

        _levelValue = transform.Find("_levelValue").GetComponent<UILabel>();
        _updatebutton = transform.Find("_updatebutton").GetComponent<UIButton>();
        _repProgressBar = transform.Find("_repProgressBar").GetComponent<UIProgressBar>();
        _repProgressValue = transform.Find("_repProgressValue").GetComponent<UILabel>();


        _componentTransform = transform.Find("Grid");
        NatureEffectRoot = transform.Find("NatureEffectRoot");
        UpdateEffectRoot = transform.Find("UpdateEffectRoot");

        _lock = transform.Find("_lock").gameObject;
    }

    void RegisterEvent()
    {
        // Runs once from Init, so each handler is added a single time however often InitWithId is
        // called.
        _updatebutton.onClick.Add(new EventDelegate(OnUpdate));
        _portraitButton.onClick.Add(new EventDelegate(OnPortraitClick));
    }

    void OnPortraitClick()
    {
        // Fetches the property scene by name, makes it visible, then points it at the instrument
        // shown here.
        InventoryProperty inventryProperty = DevelopEngine.MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_InventoryProperty").GetComponent<InventoryProperty>();

        DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_InventoryProperty", true);

        inventryProperty.InitWithId(CurId);
    }

    /// <summary>
    /// 升级按钮点击事件
    /// </summary>
    void OnUpdate()
    {
        // The checks run in order (not owned, already at max level, short of reputation), and only
        // a press that passes all three spends anything.
        if (_energyStatus == EnergyStatus.HaveNone)
        {
            PopupText._instance.InstanceText("乐器尚未拥有");
        }
        else if (_energyStatus == EnergyStatus.FullClass)
        {
            PopupText._instance.InstanceText("乐器满级");
        }
        else if (_energyStatus == EnergyStatus.Cannot)
        {
            PopupText._instance.InstanceText("声望不足");
        }
        else if (_instrumentInfo.CurReputationValue + 100 >= _instrumentInfo.CostReputation)
        {
            // AdditionCallBack runs before the cloud update that receives ExeCallback, and
            // UpdateCallback is added before Execute, so the panel redraws as part of the queued
            // transfer.
            InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.RepId, -100, false);
            InventoryTransfer.Instance.AdditionCallBack();
            _instrumentInfo.InstrumentBaseInfo.Level += 1;
            _instrumentInfo.InstrumentBaseInfo.CurReputationValue = 0;

            InstrumentInfoManager.Instance.UpdateInstrumentServerInfoCloud(_instrumentInfo.InstrumentBaseInfo, InventoryTransfer.Instance.ExeCallback);
            InventoryTransfer.Instance.AddCallback(UpdateCallback);
            InventoryTransfer.Instance.Execute(false);
        }
        else{
            // Below the cost, the press only stores 100 more reputation on the instrument; the
            // save and callback steps are the same as in the level-up branch.
            InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.RepId, -100, false);
            InventoryTransfer.Instance.AdditionCallBack();
            _instrumentInfo.InstrumentBaseInfo.CurReputationValue +=100;

            InstrumentInfoManager.Instance.UpdateInstrumentServerInfoCloud(_instrumentInfo.InstrumentBaseInfo, InventoryTransfer.Instance.ExeCallback);
            InventoryTransfer.Instance.AddCallback(UpdateCallback);
            InventoryTransfer.Instance.Execute(false);
        }
        
    }

    /// <summary>
    /// Registered through AddCallback in OnUpdate. It reloads the info first, so the grade-up check
    /// and the task check see the new level.
    /// </summary>
    private void UpdateCallback()
    {

        _instrumentInfo.Refresh();

        InstrumentManager.Instance.RefreshWhenUpdateIns();

        RefreshUpdateEffect();

        InstrumentManager.Instance.InsLevelReachTask();

    }

    private void Init()
    {
        _isInit = true;
        FindGameObject();
        RegisterEvent();
    }

    /// <summary>
    /// Instrument shown by the panel. In this file only InitWithId sets it, and it is the key into
    /// InstrumentInfos, Orders, InventoryItems and NatureEffectName.
    /// </summary>
    public int CurId
    {
        get;
        set;
    }

    /// <summary>
    /// A slot item writes its own sibling index here when its toggle turns on for an owned
    /// instrument.
    /// </summary>
    public int CurChoseComponentSiblingIndex
    {
        get
        {
            return _curIndex;
        }
        set
        {
            _curIndex = value;
        }
    }

    /// <summary>
    /// 根据乐器ID初始
    /// 第一次加载面板的时候需要调用
    /// 切换乐器时也要调用，不然各种数据会出错
    /// </summary>
    /// <param name="id"></param>
    public void InitWithId(int id)
    {
        // The id must exist in InstrumentInfos or the lookup throws. The chosen slot is cleared
        // before anything is redrawn.
        CurId = id;
        _curIndex = -1;
        _instrumentInfo = InstrumentManager.Instance.InstrumentInfos[CurId];

        if (!_isInit)
        {
            Init();
        }

        InitWhenInit();
    }

    /// <summary>
    /// 只有在Init时调用
    /// </summary>
    public void InitWhenInit()
    {
        // Unlike Refresh, this calls InitComponents, so each slot rebinds to the new id and drops
        // its toggle. RefreshUpdateStatus stays ahead of RefershReputationProgress, which reads
        // the status it sets.
        RefreshIns();
        RefreshName();
        RefreshLevel();
        RefreshUpdateStatus();
        RefreshScoreAddition();
        RefreshReputation();

        InitComponents();
        RefreshNatureEffect();


        RefershReputationProgress();
        RefreshLockStatus();
    }

    private void InitComponents()
    {
        // Filled only once; every later call rebinds the same items.
        if (components == null)
        {
            components = _componentTransform.GetComponentsInChildren<InsComponentItemController>();
        }

        foreach (InsComponentItemController iico in components)
        {
            iico.InitWithInstrumentId(CurId);
        }

    }

    /// <summary>
    /// 切换标签或者更换材料时（卸载上材料时）要调用
    /// </summary>
    public void Refresh()
    {
        // Same steps as InitWhenInit, except that the slots refresh against the id they already
        // hold. Use InitWithId when the instrument changes.
        RefreshIns();
        RefreshLevel();
        RefreshName();
        RefreshUpdateStatus();
        RefreshScoreAddition();
        RefreshComponents();
        RefreshReputation();
        RefershReputationProgress();

        RefreshNatureEffect();

        RefreshLockStatus();
    }

    private void RefreshLockStatus()
    {
        if (_instrumentInfo.IsHave)
        {
            _lock.SetActive(false);
        }
        else
        {
            _lock.SetActive(true);
        }
    }

    private void RefreshName()
    {
        // Shows the item name followed by the quality name in brackets, indexed by the integer
        // value of QualityType.
        _nameValue.text = InventoryManager.InventoryItems[CurId].Name + "("+InstrumentInfo.QualityNames[(int)_instrumentInfo.QualityType]+")";
    }

    private void RefreshIns()
    {
        // The label reads order over count, for example (3/12) when this instrument's order is 3
        // among 12 infos.
        int count = InstrumentManager.Instance.InstrumentInfos.Count;
        int order = InstrumentManager.Instance.Orders[CurId];
        _orderValue.text = "(" + order + "/" + count + ")";
        _gradeSprite.spriteName = ConstUtilities.GradesLittle[_instrumentInfo.Grade];
        _portraitButton.normalSprite = _instrumentInfo.Icon;
    }

    private void RefreshComponents()
    {
        if (components == null)
        {
            components = _componentTransform.GetComponentsInChildren<InsComponentItemController>();
        }

        foreach (InsComponentItemController iico in components)
        {
            iico.Refresh();
        }
    }

    private void RefreshLevel()
    {
        // An unowned instrument shows level 0 and leaves the bar alone. An owned one sets the bar
        // to Level/LVMax, so 4 of 10 gives 0.4, but RefershReputationProgress runs later in both
        // refresh paths and overwrites it.
        if (!_instrumentInfo.IsHave)
        {
            _levelValue.text = "LV:0";
        }
        else
        {
            _levelValue.text = "LV:" + _instrumentInfo.Level.ToString();
            _repProgressBar.value = _instrumentInfo.Level * 1.0f / _instrumentInfo.LVMax;
        }
    }

    private void RefreshReputation()
    {
        _reputationValue.text = "声望：" + InventoryTransfer.GetCountWithId(InventoryTransfer.RepId);
    }

    private void RefershReputationProgress()
    {
        // At full level the bar is pinned at 1. Otherwise the fraction is CurReputationValue over
        // CostReputation, so 150 of 300 gives 0.5, which the P0 format shows as 50%.
        if (_energyStatus == EnergyStatus.FullClass)
        {
            _repProgressValue.text = "满";
            _repProgressBar.value = 1;
        }
        else if (!_instrumentInfo.IsHave)
        {
            _repProgressBar.value = 0;
            _repProgressValue.text = "0%";
        }
        else
        {
            float p = _instrumentInfo.CurReputationValue * 1.0f / _instrumentInfo.CostReputation;
            _repProgressBar.value = p;
            _repProgressValue.text = string.Format("{0:P0}", p);
        }
    }

    private void RefreshUpdateStatus()
    {
        // Ownership is checked first, then max level, then whether at least 100 reputation is
        // held, which is the amount one press spends.
        if (!_instrumentInfo.IsHave)
        {
            _energyStatus = EnergyStatus.HaveNone;
        }
        else if (_instrumentInfo.Level >= _instrumentInfo.LVMax)
        {
            _energyStatus = EnergyStatus.FullClass;
        }else{
            int reputation = InventoryTransfer.GetCountWithId(InventoryTransfer.RepId);
            if(reputation >= 100){
                _energyStatus = EnergyStatus.Can;
            }else{
                _energyStatus = EnergyStatus.Cannot;
            }
        }

        // The label is reset to its default before the full-level case replaces it. At full level
        // the button stays enabled, so a click still reaches OnUpdate and shows its message.
        _updatebutton.GetComponentInChildren<UILabel>().text = "充能";

        if (_energyStatus == EnergyStatus.FullClass)
        {
            _updatebutton.GetComponentInChildren<UILabel>().text = "满级";
            ConstUtilities.SetButtonEnable(_updatebutton);
        }
        else if (_energyStatus == EnergyStatus.Can)
        {
            ConstUtilities.SetButtonEnable(_updatebutton); 
        }
        else
        {
            ConstUtilities.SetButtonDisable(_updatebutton);  
        }

    }

    private void RefreshScoreAddition()
    {
        RefreshTotalScoreAddition();
        RefreshCurScoreAddition();
        RefershCurLifeAddition();
        RefershCurCritAddition();
    }

    private void RefreshTotalScoreAddition()
    {
        // Fractions are shown as percentages rounded up, so 0.123 becomes 13%.
        _totalAdditionScoreValue.text = Mathf.CeilToInt(InstrumentManager.Instance.GetTotalScoreAddition(false) * 100).ToString() + "%";
    }

    private void RefreshCurScoreAddition()
    {
        _curScoreAdditionValue.text = Mathf.CeilToInt(InstrumentManager.Instance.GetCurChoseScoreAddition() * 100).ToString() + "%";
        // Pulses the label: the tween plays forward, and its finish handler plays it in reverse.
        TweenScale scale = _curScoreAdditionValue.GetComponent<TweenScale>();
        scale.AddOnFinished(scale.PlayReverse);
        scale.PlayForward();
    }

    private void RefershCurLifeAddition()
    {
        // Life is shown as a whole number rounded up with no percent sign, unlike crit, which is
        // scaled by 100.
        _curLifeAdditionValue.text = "生命加成 " + Mathf.CeilToInt(InstrumentManager.Instance.GetLifeAdditionWithId(_instrumentInfo.Id));
    }

    private void RefershCurCritAddition()
    {
        _curCritAdditionValue.text = "暴击加成 " + Mathf.CeilToInt(InstrumentManager.Instance.GetCritAdditionWithId(_instrumentInfo.Id) * 100) + "%";
    }


    private GameObject _curNatureEffect;//当前特效

    private void RefreshNatureEffect()
    {
        // The previous effect is destroyed first, so only one stays under NatureEffectRoot.
        if (_curNatureEffect != null)
        {
            GameObject.Destroy(_curNatureEffect);
        }
        GameObject go = ResourceLoader.GetWithPath(NatureEffectPath + NatureEffectName[CurId], true);
        go.AddComponent<RenderQueueManage>();
        go.transform.SetParent(NatureEffectRoot);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        _curNatureEffect = go;
    }

    private void RefreshUpdateEffect()
    {
        // Spawns only when IsGradeUp holds after the Refresh in UpdateCallback. No field keeps the
        // spawned object.
        if (_instrumentInfo.IsGradeUp)
        {
            GameObject go = ResourceLoader.GetWithPath(UpdateEffectPath + UpdateEffectName[_instrumentInfo.Grade], false);
            go.transform.SetParent(UpdateEffectRoot);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            ParticleSystemController psc = go.AddComponent<ParticleSystemController>();
            psc.Play(true);
        }
    }
}

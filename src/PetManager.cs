/*
 * Drives the pet panel. It builds a PetBaseInfo for every pet id in the PetBuy_Base config, lists
 * them as PetController items in a grid, and shows the selected pet (CurId) with its component
 * slots, stars, grade, portrait, skill text and score bonuses. Awake requests all pet data from
 * the cloud and refreshes the table when that completes. InitWithId then picks the selected pet,
 * looks up the UI nodes and registers button handlers once, and creates the list items. Equipping
 * and starring up change cloud data through the same InventoryTransfer sequence, refresh the view
 * in their callbacks, and then send mission checks to MissionManager.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 宠物管理器
/// </summary>
public class PetManager : MonoBehaviour
{
    private static PetManager _instance;
    public static PetManager Instance { get { return _instance; } }

    public const string PetBaseConName = "PetBuy_Base";
    public const string PetSkillBaseConName = "PetSkill_Base";

    //Key----Pet Id
    private SortedDictionary<int, PetBaseInfo> _petBaseInfos;

    //UI
    UIGrid _petGrid;
    /// <summary>
    /// Its children each carry a ComponentController, re-initialised when the selection changes and
    /// refreshed after a star-up.
    /// </summary>
    UIGrid _componentGrid;
    UILabel _totalAdditionScoreValue;
    UIButton _eqpButton;

    UILabel _skillValue;
    UILabel _curAdditionScoreValue;
    UISprite _gradeSprite;
    UISprite _portraitSprite;

    UIButton _updatebutton;

    GameObject _petItemCopy;

    Transform UpdateEffectRoot;
    UIGrid StarGrid;
    UIButton _portraitOnClick;

    /// <summary>
    /// Shown only while the selected pet is not owned; see RefershLockStatus.
    /// </summary>
    GameObject _lock;
    /// <summary>
    /// 当前宠物的编号 0代表没有宠物
    /// </summary>
    public int CurId { get; private set; }

    /// <summary>
    /// One PetController per pet id, built once by CretePetItem; OnEqp, RefreshComponents and
    /// RefreshPetWithId index it by id, so they need CretePetItem to have run.
    /// </summary>
    SortedDictionary<int, PetController> _petControllers;

    /// <summary>
    /// Guards Init so the UI lookups and button handlers are set up only once.
    /// </summary>
    private bool isInit = false;

    private void Awake()
    {
        // This sequence recurs in OnEqp and OnUpdate: call AdditionCallBack, start the cloud
        // request with InventoryTransfer's ExeCallback as its completion, queue the handler with
        // AddCallback, then call Execute.
        _instance = this;
        InventoryTransfer.Instance.AdditionCallBack();
        PetInfoManager.Instance.GetAllPetInfoByCloud(new PetInfoManager.UpdateComplete(InventoryTransfer.Instance.ExeCallback));
        InventoryTransfer.Instance.AddCallback(RefreshPetData);
        InventoryTransfer.Instance.Execute();
    }

    private void RefreshPetData()
    {
        // The first call creates one PetBaseInfo per config key, kept in ascending id order by the
        // SortedDictionary. Later calls keep the same objects and call Refresh on each instead of
        // rebuilding.
        if (_petBaseInfos == null)
        {
            _petBaseInfos = new SortedDictionary<int, PetBaseInfo>();
            JsonData confPet = ConfigPool.Instance.GetConfigByName(PetBaseConName);
            foreach (var key in confPet.Keys)
            {
                // A non-numeric config key throws FormatException here.
                int id = int.Parse(key);
                PetBaseInfo temp = new PetBaseInfo(id);
                _petBaseInfos.Add(id, temp);
            }
        }
        else
        {
            foreach (KeyValuePair<int, PetBaseInfo> item in _petBaseInfos)
            {
                item.Value.Refresh();
            }
        }
    }
    /// <summary>
    /// 刷新指定宠物的数据
    /// </summary>
    /// <param name="id"></param>
    public void RefreshPetDataWithId(int id)
    {
        // If the table is missing it is built first; the chosen entry is then refreshed through
        // the indexer, which throws for an id not in the config.
        if (_petBaseInfos == null)
        {
            RefreshPetData();
        }
        _petBaseInfos[id].Refresh();
    }
   

    void FindGameObject()
    {
        // GetComponentInChildren also checks the Grid node itself, so the UIGrid may sit on that
        // node or below it.
        _petGrid = transform.Find("PanelContainer/PetsContainer/Scroll View/Grid").GetComponentInChildren<UIGrid>();

        _totalAdditionScoreValue = transform.Find("PanelContainer/PetsContainer/_totalAdditionScoreValue").GetComponent<UILabel>();
        _eqpButton = transform.Find("PanelContainer/PetsContainer/_eqpButton").GetComponent<UIButton>();
        _curAdditionScoreValue = transform.Find("PanelContainer/ComponentContainer/_curAdditionScoreValue").GetComponent<UILabel>();

        _skillValue = transform.Find("PanelContainer/ComponentContainer/_skillValue").GetComponent<UILabel>();
       
        _componentGrid = transform.Find("PanelContainer/ComponentContainer/Grid").GetComponent<UIGrid>();
        _updatebutton = transform.Find("PanelContainer/ComponentContainer/_updatebutton").GetComponent<UIButton>();
        _gradeSprite = transform.Find("PanelContainer/ComponentContainer/_gradeSprite").GetComponent<UISprite>();
        _portraitSprite = transform.Find("PanelContainer/ComponentContainer/_portraitSprite").GetComponent<UISprite>();
        // The portrait is shown and clicked through this one UIButton; RefreshPortrait sets its
        // normalSprite.
        _portraitOnClick = _portraitSprite.GetComponent<UIButton>();

        // Prefab cloned for each list item in CretePetItem; it must carry a PetController.
        _petItemCopy = Resources.Load<GameObject>("Prefabs/InventoryRole/PetItem");

        UpdateEffectRoot = transform.Find("PanelContainer/ComponentContainer/UpdateEffectRoot");
        StarGrid = transform.Find("PanelContainer/ComponentContainer/StarGrid").GetComponent<UIGrid>();

        _lock = transform.Find("PanelContainer/ComponentContainer/_lock").gameObject;
    }
    /// <summary>添加事件监听</summary>
    void RegisterEvent()
    {
        // Handlers are appended to the onClick lists, so this must run only once, which the isInit
        // check before Init ensures.
        _eqpButton.onClick.Add(new EventDelegate(OnEqp));
        _updatebutton.onClick.Add(new EventDelegate(OnUpdate));
        _portraitOnClick.onClick.Add(new EventDelegate(OnPortraitClick));
    }
   

    #region Button  Callback
    /// <summary>
    /// 装备宠物
    /// </summary>
    void OnEqp()
    {
        // The checks run in order: not owned, already equipped, otherwise request the change; only
        // the last branch touches cloud data.
        if (!_petControllers[CurId].PetBaseInfo.IsHave)
        {
            PopupText._instance.InstanceText("宠物尚未获得");
        }
        else if (LoginManager.Instance.userInfo.petId == CurId)
        {
            PopupText._instance.InstanceText("宠物已装备");
        }
        else if (LoginManager.Instance.userInfo.petId != CurId)
        {
            InventoryTransfer.Instance.AdditionCallBack();
            // ChangePet reports completion to InventoryTransfer, which then runs EqpCallback,
            // queued just after.
            LoginManager.Instance.userInfo.ChangePet(CurId, new UserInfo.UpdateUserInfoComplete(InventoryTransfer.Instance.ExeCallback));
            InventoryTransfer.Instance.AddCallback(EqpCallback);
            InventoryTransfer.Instance.Execute();
        }
    }

    void EqpCallback()
    {
        // The body panel may not be loaded; when it is, it is told to display the newly equipped
        // pet.
        BodiPanel p = GameObject.FindObjectOfType<BodiPanel>();
        if (p)
        {
            p.ShowCurrentPet(LoginManager.Instance.userInfo.petId);
        }
        // Every list item refreshes, so both the previously equipped pet and the new one update
        // their marks.
        foreach (var item in _petControllers)
        {
            item.Value.RefreshEqpStatus();
        }
    }

    /// <summary>
    /// 升级
    /// </summary>
    void OnUpdate()
    {
        // Only CanUpdate acts; FullClass, NotEnoughEqp and HaveNone leave everything unchanged,
        // and RefreshUpdateStatus decides which one applies.
        switch (_updateStatus)
        {
            case UpdateStatus.FullClass:
                 break;
            case UpdateStatus.NotEnoughEqp:
                break;
            case UpdateStatus.CanUpdate:
                // Increments Starts and sets all six EqpPart fields to 0 on the PetInfo from
                // PetInfoManager, then saves it to the cloud; UpdateCallback refreshes the view
                // once the save reports back.
                PetInfo p = PetInfoManager.Instance.GetPetInfo(CurId);
                p.Starts++;
                p.EqpPart1 = 0;
                p.EqpPart2 = 0;
                p.EqpPart3 = 0;
                p.EqpPart4 = 0;
                p.EqpPart5 = 0;
                p.EqpPart6 = 0;

                InventoryTransfer.Instance.AdditionCallBack();
                PetInfoManager.Instance.UpdatePetInfoCloud(p, new PetInfoManager.UpdateComplete(InventoryTransfer.Instance.ExeCallback));
                InventoryTransfer.Instance.AddCallback(UpdateCallback);
                InventoryTransfer.Instance.Execute();
                break;
            default:
                break;
        }
    }

    void UpdateCallback()
    {
        // Data is refreshed before any view code reads it, so the grade, star, effect and mission
        // checks below see the new star count.
        RefreshPetDataWithId(CurId);
        RefreshPetWithId(CurId);
        foreach (Transform child in _componentGrid.transform)
        {
            ComponentController _curUpdateBox = child.GetComponent<ComponentController>();
            _curUpdateBox.Refesh();
        }
        RefreshUpdateStatus();
        RefreshCurScoreAddition();
        RefreshTotalScoreAddtion();
        RefreshGrade();
        RefreshUpdateEffect();
        RefershStar();
        // Reports GetTopStar, the highest star count over all owned pets, not only the current
        // pet's.
        PetStarReachTask();
        CharUpdateManager.Instance.ScoreAdditionReachTask();
    }

    void OnPortraitClick() {
        // Fetches the property panel, makes it visible, then initialises it with the selected pet
        // id.
        InventoryProperty ip = DevelopEngine.MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_InventoryProperty").GetComponent<InventoryProperty>();
        DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_InventoryProperty", true);
        ip.InitWithId(CurId);
    }

    #endregion

    /// <summary>
    /// 刷新升星效果
    /// </summary>
    void RefreshUpdateEffect()
    {
        // When IsGradeUp is set, the effect prefab chosen by the pet's Grade in
        // InsComponentController.UpdateEffectName is parented under UpdateEffectRoot at zero
        // offset and unit scale, then played.
        if (_petBaseInfos[CurId].IsGradeUp)
        {
            GameObject UpdateEffect = ResourceLoader.GetWithPath("Prefabs/Effect/jinjie/" + InsComponentController.UpdateEffectName[_petBaseInfos[CurId].Grade], false);
            UpdateEffect.transform.SetParent(UpdateEffectRoot);
            UpdateEffect.transform.localPosition = Vector3.zero;
            UpdateEffect.transform.localScale = Vector3.one;
            UpdateEffect.AddComponent<ParticleSystemController>().Play();
        }
    }

    /// <summary>
    /// 生成宠物条目
    /// </summary>
    void CretePetItem()
    {
        // Items are created only on the first call, after clearing any children already under the
        // grid; later calls just ask each existing item to RefreshWhen.
        if (_petControllers == null)
        {
            _petControllers = new SortedDictionary<int, PetController>();
            NGUITools.DestroyChildren(_petGrid.transform);
            foreach (KeyValuePair<int, PetBaseInfo> item in _petBaseInfos)
            {
                int id = item.Key;
                if (_petControllers.ContainsKey(id)) continue;
                PetBaseInfo info = item.Value;
                // The clone starts at the origin; AddChild reparents it into the grid, and its
                // scale is then reset to one.
                GameObject temp = Instantiate(_petItemCopy, Vector3.zero, Quaternion.identity);
                PetController pc = temp.GetComponent<PetController>();
                _petControllers.Add(id, pc);
                pc.InitWithPetBaseInfoChildIndex(info);
                _petGrid.AddChild(temp.transform);
                temp.transform.localScale = Vector3.one;
            }
        }
        else
        {
            foreach (var item in _petControllers)
            {
                item.Value.RefreshWhen();
            }
        }
    }
    private void Init()
    {
        isInit = true;
        FindGameObject();
        RegisterEvent();
    }

    #region External Call
    /// <summary>
    /// 由UiScene调用
    /// </summary>
    /// <param name="id"></param>
    public void InitWithId(int id = 0)
    {
        // Selection rule: the equipped pet if the user has one (petId not 0), otherwise the first
        // entry of the id-sorted table.
        CurId = 0;
        RefreshPetData();
        // Example: with pets 3, 5 and 9 and petId 0, the loop ends after its first pass and leaves
        // CurId at 3 whether or not pet 3 is owned; with petId 5, CurId is 5.
        if (LoginManager.Instance.userInfo.petId==0) {
            foreach (KeyValuePair<int, PetBaseInfo> item in _petBaseInfos)
            {
                if (CurId == 0)
                {
                    CurId = item.Key;
                }
                if (item.Value.IsHave)
                {
                    CurId = item.Key;
                }
                break;
            }
        } else {
            CurId = LoginManager.Instance.userInfo.petId;
        }
       

        // UI lookup and handler registration run after RefreshPetData. CretePetItem comes last
        // because it needs _petGrid and _petItemCopy from FindGameObject.
        if (!isInit)
        {
            Init();
        }

        CretePetItem();
    }

    /// <summary>
    /// 设置当前选中的宠物 提示特定选择宠物使用
    /// </summary>
    /// <param name="id"></param>
    public void SetCurId(int id)
    {
        // The id must be a key of _petControllers, so this is only valid after InitWithId has
        // created the list items.
        CurId = id;
        RefreshComponents(CurId);
    }

    void RefreshComponents(int id) {
        CurId = id;
        RefreshWhenChangePet();
        // Every component slot in the grid is re-initialised from the newly selected pet's
        // PetBaseInfo.
        foreach (Transform child in _componentGrid.transform)
        {
            ComponentController _curUpdateBox = child.GetComponent<ComponentController>();
            _curUpdateBox.InitWithPetBaseInfoChildIndex(_petControllers[CurId].PetBaseInfo);
        }
        RefreshUpdateStatus();
        RefreshEqpStatus();
        RefreshGrade();
        RefreshPortrait();
        RefershStar();
        RefershLockStatus();
    }

    void RefershStar()
    {
        // The star row is hidden entirely for unowned pets, so PetInfo is read only when the pet
        // is owned.
        PetBaseInfo info = _petBaseInfos[CurId];
        if (!info.IsHave) {
            StarGrid.gameObject.SetActive(false);
            return;
        } else {
            StarGrid.gameObject.SetActive(true);
        }
        // StarGrid needs at least StarMax children. Example: StarMax 5 and Starts 2 leave children
        // 0 and 1 active and 2 to 4 inactive, then Reposition lays out the active ones.
        for (int i = 0; i < info.StarMax; i++)
        {
            if (i < info.PetInfo.Starts)
            {
                StarGrid.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                StarGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        StarGrid.Reposition();
    }

    /// <summary>
    /// 刷新套装效果
    /// </summary>
    public void RefreshBlend()
    {
        foreach (Transform child in _componentGrid.transform)
        {
            ComponentController _curUpdateBox = child.GetComponent<ComponentController>();
            _curUpdateBox.Refesh();
        }
    }
    /// <summary>
    /// 刷新指定宠物
    /// </summary>
    /// <param name="id"></param>
    public void RefreshPetWithId(int id)
    {
        // Throws KeyNotFoundException for an id with no list item.
        _petControllers[id].Refesh();
    }
    /// <summary>
    /// 装备部件或者卸下部件
    /// </summary>
    public void RefreshWhenEqpCompenent()
    {
        RefreshTotalScoreAddtion();
        RefreshCurScoreAddition();
        RefreshUpdateStatus();
        EqpComponentTask();
        CharUpdateManager.Instance.ScoreAdditionReachTask();
 
    }
    /// <summary>
    /// 解锁了部件
    /// </summary>
    public void RefreshWhenUnlockCompenent()
    {

        UnlockComponentTask();
    }

    /// <summary>
    /// 升级时
    /// </summary>
    public void RefreshWhenUpdate()
    {
        RefreshTotalScoreAddtion();
        RefreshCurScoreAddition();
        RefreshUpdateStatus();
    }
    /// <summary>
    /// 换宠物时
    /// </summary>
    public void RefreshWhenChangePet()
    {
        RefreshSkillDes();
        RefreshCurScoreAddition();
        RefreshTotalScoreAddtion();
        RefreshUpdateStatus();
    }

    #endregion

    #region Control UI
    void RefreshTotalScoreAddtion()
    {
        float score = GetTotalScoreAddition();
        // The score is a fraction; it is scaled by 100 and truncated, so 0.257 shows as "25%" and
        // 1.5 as "150%".
        _totalAdditionScoreValue.text = ((int)(score * 100)).ToString() + "%";
    }
    void RefreshCurScoreAddition()
    {
        // An unowned pet shows "0%" directly, the same value GetScoreAdditionWithId would return
        // for it.
        if (!_petBaseInfos[CurId].IsHave)
        {
            _curAdditionScoreValue.text = "0%";
        }
        else
        {
            float score = GetScoreAdditionWithId(CurId);
            _curAdditionScoreValue.text = ((int)(score * 100)).ToString() + "%";
        }
    }
    
    /// <summary>
    /// Set only by RefreshUpdateStatus and read by OnUpdate, so a click acts on the status from the
    /// last refresh.
    /// </summary>
    UpdateStatus _updateStatus;
    void RefreshUpdateStatus()
    {
        // Example with StarMax 5: an owned pet at 5 stars is FullClass; at 3 stars with IsEqp
        // [1,1,0,1,1,1] it is NotEnoughEqp; at 3 stars with no zero entry it is CanUpdate; an
        // unowned pet is HaveNone.
        if (!_petBaseInfos[CurId].IsHave)
        {
            _updateStatus = UpdateStatus.HaveNone;
        }
        else if (_petBaseInfos[CurId].PetInfo.Starts >= _petBaseInfos[CurId].StarMax)
        {
            _updateStatus = UpdateStatus.FullClass;
        }
        else
        {
            _updateStatus = UpdateStatus.CanUpdate;
            List<int> temp = _petBaseInfos[CurId].IsEqp;
            foreach (int item in temp)
            {
                if (item == 0)
                {
                    _updateStatus = UpdateStatus.NotEnoughEqp;
                    break;
                }
            }
        }

        // The label is reset on each call so the full-star text does not stay after switching
        // pets; a full pet keeps an enabled button, but OnUpdate does nothing for it.
        _updatebutton.GetComponentInChildren<UILabel>().text = "升星";
        if (_updateStatus == UpdateStatus.CanUpdate)
        {
            ConstUtilities.SetButtonEnable(_updatebutton);
        }
        else if (_updateStatus == UpdateStatus.FullClass)
        {
            ConstUtilities.SetButtonEnable(_updatebutton);
            _updatebutton.GetComponentInChildren<UILabel>().text = "满星";
        }
        else
        {
            ConstUtilities.SetButtonDisable(_updatebutton);
        }
    }

    /// <summary>
    /// 装备状态
    /// </summary>
    void RefreshEqpStatus()
    {
        // Equip is enabled only for an owned pet that is not already the equipped one.
        if (_petBaseInfos[CurId].IsHave && LoginManager.Instance.userInfo.petId != CurId)
        {
            ConstUtilities.SetButtonEnable(_eqpButton);
        }
        else
        {
            ConstUtilities.SetButtonDisable(_eqpButton);
        }
    }

    void RefreshSkillDes()
    {
        _skillValue.text = _petBaseInfos[CurId].PetSkillDes;
    }

    void RefreshGrade()
    {
        // Grade indexes ConstUtilities.PetGrades, so it must lie within that collection.
        _gradeSprite.spriteName = ConstUtilities.PetGrades[_petBaseInfos[CurId].Grade];
    }
    void RefreshPortrait()
    {
        _portraitOnClick.normalSprite = _petBaseInfos[CurId].Icon;
    }
    void RefershLockStatus()
    {
        if(_petBaseInfos[CurId].IsHave)
        {
            _lock.SetActive(false);
        }
        else
        {
            _lock.SetActive(true);
        }
    }
    #endregion

    #region Interface
    /// <summary>
    /// 攻击力+使用值 生命值+使用值 防御值+使用值
    /// </summary>
    /// <returns></returns>
    public float GetTotalScoreAddition(bool needRefresh = false)
    {
        // Without needRefresh the table must already exist; with it, every PetBaseInfo is
        // refreshed, or the table is built, first.
        if (needRefresh)
        {
            RefreshPetData();
        }

        float result = 0;
        // Unowned pets add 0, so the total is the sum over owned pets only.
        foreach (KeyValuePair<int, PetBaseInfo> item in _petBaseInfos)
        {
            result += GetScoreAdditionWithId(item.Key);
        }
        return result;

    }

    public float GetCurPetScoreAddition(bool needRefresh)
    {
        if (needRefresh)
        {
            RefreshPetData();
        }

        // A petId of 0 means no pet is equipped and yields 0.
        int id = LoginManager.Instance.userInfo.petId;
        if (id == 0)
        {
            return 0;
        }
        return GetScoreAdditionWithId(id);
    }
    /// <summary>
    /// 获取指定宠物的加成属性
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private float GetScoreAdditionWithId(int id)
    {
        // Example: IsEqp [1,0,1] with PartItemAdd [0.1,0.2,0.05] and BodyAdd 0.1 gives 0.25.
        // PartItemAdd must be at least as long as IsEqp; an unknown id logs an error and returns
        // 0.
        float result = 0;
        if (_petBaseInfos.ContainsKey(id))
        {
            PetBaseInfo temp = _petBaseInfos[id];
            if (temp.IsHave)
            {
                int count = temp.IsEqp.Count;
                for (int i = 0; i < count; i++)
                {
                    if (temp.IsEqp[i] == 1)
                    {
                        result += temp.PartItemAdd[i];
                    }
                }
                result += _petBaseInfos[id].BodyAdd;
                return result;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            Debug.LogError("No Pet with Id:" + id);
            return 0;
        }
    }

    public PetBaseInfo GetPetInfoWithId(int id)
    {
        // Refreshes every pet before the lookup, so the returned object holds current data;
        // returns null for an unknown id.
        RefreshPetData();
        if (_petBaseInfos.ContainsKey(id))
        {
            return _petBaseInfos[id];
        }
        else
        {
            Debug.LogError("No Pet with Id:" + id);
            return null;
        }
    }

    #endregion

    public void PetCountReachTask()
    {
        Debug.Log("宠物星级任务 达到" + GetPetCount());
        List<int> UpdateTasks = new List<int>() {
        };
        foreach (int item in UpdateTasks)
        {
            MissionManager.Instance.MissionCheck(item.ToString(), GetPetCount());
        }
    }

    /// <summary>
    /// Sends the highest owned star count to MissionManager for each listed mission id.
    /// </summary>
    void PetStarReachTask() {
        Debug.Log("宠物星级任务 达到" + GetTopStar());
        List<int> StarUpTasks = new List<int>() {
            2057,2061,2064,2068,
        };
        foreach (int item in StarUpTasks)
        {
            MissionManager.Instance.MissionCheck(item.ToString(), GetTopStar());
        }
    }

    /// <summary>
    /// Each listed mission receives a progress value of 1.
    /// </summary>
    void UnlockComponentTask() {
        Debug.Log("解锁宠物部件任务");
        List<int> EqpTasks = new List<int>() {
             2044,
        };
        foreach (int item in EqpTasks)
        {
            MissionManager.Instance.MissionCheck(item.ToString(),1);
        }
    }

    void EqpComponentTask() {
        Debug.Log("装备宠物部件任务");
        List<int> EqpTasks = new List<int>() {
            2049,
        };
        foreach (int item in EqpTasks)
        {
            MissionManager.Instance.MissionCheck(item.ToString(),1);
        }
    }
    public int GetPetCount() {
        // Refreshes all pets first, then counts the owned ones.
        RefreshPetData();
        int result = 0;
        foreach (KeyValuePair<int, PetBaseInfo> item in _petBaseInfos)
        {
            if (item.Value.IsHave)
            {
                result++;
            }           
        }
        return result;
    }

    public int GetTopStar()
    {
        // Returns 0 when no pet is owned; otherwise the largest Starts among owned pets.
        RefreshPetData();
        int result = 0;
        foreach (KeyValuePair<int, PetBaseInfo> item in _petBaseInfos)
        {
            if (item.Value.IsHave)
            {
                if (item.Value.PetInfo.Starts>result) {
                    result = item.Value.PetInfo.Starts;
                }
            }
        }
        return result;
    }

}

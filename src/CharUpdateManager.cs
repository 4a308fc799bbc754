/*
 * Keeps the per-role data and the role list view of a character upgrade screen, and carries out
 * level-ups, advances and purchases. Awake registers the singleton and builds one PlayerUpdateInfo
 * per key of the rolein config. The first OnEnable only caches child objects; each later enable
 * refreshes data, role item views, selection and the score bonus label. Each action changes a
 * RoleInfo and sends it through RoleInfoManager with an InventoryTransfer callback. It then queues
 * the item cost and a callback that refreshes the role, reports missions, asks GiftActivity to
 * check fund thresholds and updates the label.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenleRex;
using LitJson;

public class CharUpdateManager : MonoBehaviour {


    public delegate void RoleReachHandle(int id,int level);

    private static CharUpdateManager _instance;

    /// <summary>
    /// Keyed by role id. CreateRoleInfos is the only place that fills the table, so after creation
    /// entries are refreshed in place and the key set stays the same.
    /// </summary>
    private Dictionary<int, PlayerUpdateInfo> _roleInfos;

    private bool _isCreated = false;
    /// <summary>
    /// Role item views, keyed by the same ids as _roleInfos and filled by CreateRoleView.
    /// </summary>
    private Dictionary<int, RoleManager> _roleManagers;

    private UILabel _totalScoreAdditionValue;

    private UIGrid _grid;

    [HideInInspector]
    public GameObject CircleLightSprite;

    public PlayerManager PlayerManager;

    public BodiPanel BodiPanel;


    public static CharUpdateManager Instance
    {
        get
        {
            if (!_instance)
            {
            }
            return _instance;
        }
        
    }

    void Awake()
    {
        _instance = this;
        RefreshRoleInfos();
    }

	void Start () {
	}

    #region 角色信息

    /// <summary>
    /// Builds the table on first access if it was never created.
    /// </summary>
    public Dictionary<int, PlayerUpdateInfo> RoleInfos
    {
        get
        {
            if (_roleInfos == null)
            {
                RefreshRoleInfos();
            }
            return _roleInfos;
        }
    }

    public void RefreshRoleInfos()
    {
        // A null table means nothing exists yet, so the whole table is built from config instead
        // of refreshed; each new PlayerUpdateInfo refreshes itself in its constructor.
        if (_roleInfos == null)
        {
            CreateRoleInfos();
        }
        else
        {
            foreach (var item in _roleInfos)
            {
                item.Value.Refresh();
            }
        }
    }

    public void RefreshRoleInfoWithId(int id)
    {
        if (_roleInfos == null)
        {
            CreateRoleInfos();
        }
        else
        {
            // Once the table exists, id has to be one of its keys or the indexer throws.
            _roleInfos[id].Refresh();
        }
    }

    private void CreateRoleInfos()
    {
        _roleInfos = new Dictionary<int, PlayerUpdateInfo>();
        JsonData roleIn = ConfigPool.Instance.GetConfigByName("rolein");
        foreach (string key in roleIn.Keys)
        {
            // Each top-level key of the rolein config is a role id string.
            int i = int.Parse(key);
            _roleInfos.Add(i, new PlayerUpdateInfo(i));
        }
    }

    #endregion
    #region 角色视图
    private void RefreshRoleManagers()
    {
        if (_roleManagers == null)
        {
            CreateRoleView();
        }
        else
        {
            foreach (var item in _roleManagers)
            {
                RefreshRoleManagerWithId(item.Key);
            }
        }
    }

    private void RefreshRoleManagerWithId(int id)
    {
        if (_roleManagers == null)
        {
            CreateRoleView();
        }
        else
        {
            _roleManagers[id].Refresh();
        }
    }

    /// <summary>
    /// Instantiates one RoleItem prefab per role and initialises it with its id. Each item is
    /// parented under the grid and given a sibling index in RoleInfos enumeration order; Reposition
    /// then lays the grid out once all items exist.
    /// </summary>
    private void CreateRoleView()
    {
        _isCreated = true;
        _roleManagers = new Dictionary<int, RoleManager>();
        _grid = transform.Find("PanelContainer/RoleList").GetComponentInChildren<UIGrid>();
        GameObject obj = Resources.Load("Prefabs/InventoryRole/RoleItem") as GameObject;

        int index = 0;
        foreach (var item in RoleInfos)
        {
            GameObject go = Instantiate(obj, Vector3.zero, Quaternion.identity);
            RoleManager mana = go.GetComponent<RoleManager>();
            mana.InitWithRoleId(item.Key);
            _roleManagers.Add(item.Key, mana);
            go.transform.SetParent(_grid.transform);

            // SetParent keeps the world transform by default, so the local scale is reset after
            // reparenting.
            go.transform.localScale = Vector3.one;
            go.transform.SetSiblingIndex(index);
            index++;
        }
        _grid.Reposition();
    }
    #endregion

    private void FindGameObjects()
    {
        CircleLightSprite = transform.Find("PanelContainer/_circleLightSprite").gameObject;
        _grid = transform.Find("PanelContainer/RoleList/ScrollRoot/Grid").GetComponent<UIGrid>();
        _totalScoreAdditionValue = transform.Find("PanelContainer/_totalScoreAdditionValue").GetComponent<UILabel>();
    }

    private bool _isInit = false;

    private void Init()
    {
        _isInit = true;
        FindGameObjects();
    }

    /// <summary>
    /// The first enable only caches child objects and returns without refreshing or subscribing.
    /// From the second enable on, RefreshOnEnable is registered with RefreshController and also run
    /// at once.
    /// </summary>
    void OnEnable()
    {
        if (!_isInit)
        {
            Init();
            return;
        }
        RefreshController.Instance.AddEvent(RefreshOnEnable);
        RefreshOnEnable();
        
    }

    void OnDisable()
    {
        RefreshController.Instance.RemoveEvent(RefreshOnEnable);
    }

    void OnDestroy()
    {
        // Clears the animation controller's current role and its cache of model objects.
        RoleAnimationController.Instance.Reset();
    }


    private void RefreshOnEnable()
    {
        // Role data is refreshed before the item views that read it. Selection runs after
        // RefreshRoleManagers has built the views, because SelectRoleWithId iterates
        // _roleManagers.
        RefreshRoleInfos();
        RefreshRoleManagers();
        InitRoleSelectionStatus();
        SetTotalScoreAddition();
    }

    public event RoleReachHandle levelSingleReach;

    
    public event RoleReachHandle levelCurReach;

    #region 角色升级
    /// <summary>
    /// Raises the stored level by one and pushes it. The code assumes a stored record exists for
    /// id. The coin cost is read from RoleInfos[id] before that entry is refreshed, so it is the
    /// cost of the level being left. The refresh itself happens only in the queued callback.
    /// </summary>
    public void UpdateAction(int id)
    {
        InventoryTransfer.Instance.AdditionCallBack();
        RoleInfo _roleInfo = RoleInfoManager.Instance.GetRoleInfo(id);
        _roleInfo.level++;
        RoleInfoManager.Instance.UpdateRoleInfoCloud(_roleInfo, InventoryTransfer.Instance.ExeCallback);
        InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.CoinId, -RoleInfos[id].UpdateMoney);
        InventoryTransfer.Instance.AddCallback(() =>
        {
            RoleUpdateCallback(id);
        });
    }

    private void RoleUpdateCallback(int id)
    {
        RefreshRoleInfoWithId(id);
        RefreshRoleManagers();
        Debug.Log("角色" + id + "升级到" + RoleInfos[id].Level);
        RoleReachLevelTask();
        ScoreAdditionReachTask();
        GrowFunReturnDia();
        SetTotalScoreAddition();
    }


    /// <summary>
    /// Highest Level across all roles, including unowned ones, which sit at Level 1; returns 0 for
    /// an empty table.
    /// </summary>
    public int GetTopLevel()
    {
        int _level = 0;
        foreach (var item in RoleInfos)
        {
            if (item.Value.Level > _level)
            {
                _level = item.Value.Level;
            }
        }
        return _level;
    }

    public int GetTopGrade()
    {
        int _grade = 0;
        foreach (var item in RoleInfos)
        {
            if (item.Value.Grade > _grade)
            {
                _grade = item.Value.Grade;
            }
        }
        return _grade;
    }

    /// <summary>
    /// Counts owned roles, meaning those with Grade above 0.
    /// </summary>
    public int GetRoleCount()
    {
        int _roleCount = 0;
        foreach (var item in RoleInfos)
        {
            if (item.Value.Grade > 0)
            {
                _roleCount++;
            }
        }
        return _roleCount;
    }
    #endregion
    /// <summary>
    /// Returns true only when id's level is strictly higher than every other role's level. A tie
    /// gives false, and a table holding only id gives true. id has to be a key.
    /// </summary>
    public bool IsLevelTop(int id)
    {
        foreach (var item in RoleInfos)
        {
            if (item.Key == id)
            {
                continue;
            }
            if (item.Value.Level >= RoleInfos[id].Level)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rule as IsLevelTop, applied to Grade.
    /// </summary>
    public bool IsGradeTop(int id)
    {
        foreach (var item in RoleInfos)
        {
            if (item.Key == id)
            {
                continue;
            }

            if (item.Value.Grade >= RoleInfos[id].Grade)
            {
                return false;
            }
        }
        return true;
    }

    public event RoleReachHandle gradeSingleReach;

    public event RoleReachHandle gradeCurReach;

    #region 角色进阶
    public void AdvanceAction(int id)
    {
        InventoryTransfer.Instance.AdditionCallBack();
        RoleInfo _roleInfo = RoleInfoManager.Instance.GetRoleInfo(id);
        // With no stored record the role is being acquired and starts at level 1 grade 1;
        // otherwise only the grade rises.
        if (_roleInfo == null)
        {
            _roleInfo = new RoleInfo();
            _roleInfo.id = id;
            _roleInfo.level = 1;
            _roleInfo.grade = 1;

        }
        else
        {
            _roleInfo.grade++;
        }
        RoleInfoManager.Instance.UpdateRoleInfoCloud(_roleInfo, InventoryTransfer.Instance.ExeCallback);
        // Like the coin cost in UpdateAction, the debris cost comes from the entry before refresh,
        // so it is the current grade's row. For an unowned role that is the grade 0 row.
        InventoryTransfer.Instance.AddIdWithCount(RoleInfos[id].DebrisId, -RoleInfos[id].AdvanceDebrisNum);
        InventoryTransfer.Instance.AddCallback(() =>
        {
            RoleAdvanceCallback(id);
        });
    }

    private void RoleAdvanceCallback(int id)
    {
        RefreshRoleInfoWithId(id);
        RefreshRoleManagerWithId(id);
        Debug.Log("角色" + id + "进阶到" + RoleInfos[id].Grade);
        // A grade of 1 right after advancing means the role was just obtained, so the owned-role
        // count missions are checked. A higher grade reports an advance instead.
        if (RoleInfos[id].Grade == 1)
        {
            RoleCountReachTask();
        }
        else
        {
            RoleAdavanceTask();
        }

        ScoreAdditionReachTask();
        GrowFunReturnDia();
        SetTotalScoreAddition();
    }
    #endregion

    #region 角色购买
    /// <summary>
    /// Grants the role at level 1 grade 1; this method queues no item cost.
    /// </summary>
    public void BuyRole(int id)
    {
        InventoryTransfer.Instance.AdditionCallBack();
        RoleInfo _roleInfo = new RoleInfo();
        _roleInfo.id = id;
        _roleInfo.level = 1;
        _roleInfo.grade = 1;
        RoleInfoManager.Instance.UpdateRoleInfoCloud(_roleInfo, InventoryTransfer.Instance.ExeCallback);
        InventoryTransfer.Instance.AddCallback(() =>
        {
            RolePurCallback(id);
        });
    }

    private void RolePurCallback(int id)
    {
        RefreshRoleInfoWithId(id);
        RefreshRoleManagerWithId(id);
        Debug.Log("角色" + id + "进阶到" + RoleInfos[id].Grade);
        RoleCountReachTask();
        ScoreAdditionReachTask();
        GrowFunReturnDia();
        SetTotalScoreAddition();
    }
    #endregion

    public void SetTotalScoreAddition()
    {
        // Shown as a truncated whole percentage, so a bonus of 0.25 becomes 25%.
        int _value = (int)(GetCurRoleScoAdd() *100);
        _totalScoreAdditionValue.text = _value.ToString() + "%";
    }

    /// <summary>
    /// Sums one hundredth of ATK over owned roles: owned roles with ATK 20 and 15 give 0.35, and
    /// roles at Grade 0 add nothing. With needRefresh set, all role data is re-read first.
    /// </summary>
    public float GetTotalScoreAddtion(bool needRefresh = false)
    {
        if (needRefresh)
        {
            RefreshRoleInfos();
        }

        float _additionValue = 0;

        foreach (var item in RoleInfos)
        {
            int _id = item.Key;
            PlayerUpdateInfo _info = item.Value;
            if (_info.Grade <= 0)
            {
                continue;
            }
            _additionValue += _info.ATK * 0.01f * 1;
        }
        return _additionValue;
    }
    /// <summary>
    /// 获得单角色加成
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public float GetScoreAddtionWithId(int id)
    {
        return RoleInfos[id].ATK * 0.01f;
    }

    public float GetCurRoleScoAdd(bool needRefresh = false)
    {
        // Returns 0 with a log when the user's current role has no entry. Otherwise it returns the
        // sum over all owned roles from GetTotalScoreAddtion, not the current role's share.
        int _roleId = LoginManager.Instance.userInfo.roleType;

        if (!(RoleInfos.ContainsKey(_roleId)))
        {
            Debug.Log("没有角色初始值，出错");
            return 0;
        }
        if (needRefresh)
        {
            RefreshRoleInfos();
        }
        return GetTotalScoreAddtion();
    }


    #region 角色头像选择
    /// <summary>
    /// Marks the role with this id as selected and every other role item as unselected. With
    /// shouldUpdate set, the role change is sent and ChangeMainView runs as its callback.
    /// _roleManagers has to be built before this is called.
    /// </summary>
    public void SelectRoleWithId(int id, bool shouldUpdate = true)
    {
        foreach (var item in _roleManagers)
        {
            int _id = item.Key;
            RoleManager _mana = item.Value;
            if (_id == id)
            {
                _mana.OnRoleSelect();
                continue;
            }
            _mana.OnRoleUnselect();
        }
        if (shouldUpdate)
        {
            LoginManager.Instance.userInfo.OnChangeRole(id, ChangeMainView);
        }
    }

    private void ChangeMainView()
    {
        // Rebuilds the role display and the player from userInfo.roleType, using the references
        // BGController assigns.
        if (BodiPanel)
        {
            BodiPanel.ShowCurrentRole(LoginManager.Instance.userInfo.roleType);
        }
        else
        {
            Debug.LogError("Fuck");
        }
        if (PlayerManager)
        {
            PlayerManager.OnChangeRole(LoginManager.Instance.userInfo.roleType);
        }
        else
        {
            Debug.LogError("Shit");
        }
    }

    private void InitRoleSelectionStatus()
    {
        int _roleId = LoginManager.Instance.userInfo.roleType;
        // A roleType of 0 means no role has been chosen yet, so the default role is selected and
        // the change is sent. Otherwise only the item highlight is set.
        if (_roleId == 0)
        {
            _roleId = PlayerUpdateInfo.DefaultRoleId;
            SelectRoleWithId(_roleId);
        }
        else
        {
            SelectRoleWithId(_roleId, false);
        }
    }

    #endregion


    #region 角色任务
    private void RoleCountReachTask()
    {
        List<int> missionList = new List<int>() { 2001, 2042 };
        foreach (int id in missionList)
        {
            // Reports the count of owned roles to each listed mission.
            MissionManager.Instance.MissionCheck(id.ToString(), GetRoleCount());
        }
    }


    private void RoleReachLevelTask() 
    {
        List<int> _missionList = new List<int>() { 2003, 2009, 2021, 2031, 2036, 2067 };
        foreach (int id in _missionList)
        {
            // Reports the highest role level to each listed mission.
            MissionManager.Instance.MissionCheck(id.ToString(), GetTopLevel());
        }
    }

    private void RoleAdavanceTask()
    {
        List<int> _missionList = new List<int>() { 2032 };
        foreach (int id in _missionList)
        {
            // An advance always reports the value 1.
            MissionManager.Instance.MissionCheck(id.ToString(), 1);
        }
    }

    /// <summary>
    /// 游戏分加成达到
    /// </summary>
    public void ScoreAdditionReachTask()
    {
        List<int> _missionList = new List<int>() { 2053 };
        foreach (int id in _missionList)
        {
            // The combined bonus is sent as a truncated percentage.
            MissionManager.Instance.MissionCheck(id.ToString(), (int)(GetEveryTotalScoAdd() *100));
        }
    }

    /// <summary>
    /// Adds the role, pet and instrument score bonuses, each recomputed from refreshed data.
    /// </summary>
    public float GetEveryTotalScoAdd()
    {
        float _scoAdd = 0f;
        _scoAdd += GetTotalScoreAddtion(true);
        _scoAdd += PetManager.Instance.GetTotalScoreAddition(true);
        _scoAdd += InstrumentManager.Instance.GetTotalScoreAddition(true);
        return _scoAdd;
    }

    private void GrowFunReturnDia()
    {
        // Lets GiftActivity offer any newly reached fund thresholds.
        GiftActivity.Instance.ScoreAdditionReach();
    }
    #endregion




}

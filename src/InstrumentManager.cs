/*
 * Drives the instrument screen by keeping one InstrumentInfo per id of the Musical config, sorted
 * by id. It answers bonus, count and level queries from them for other systems. On Awake it
 * registers itself as the instance, queues a cloud fetch of server data through InventoryTransfer
 * and adds RefreshInsData as a callback on that same batch. InitWithId settles the selected
 * instrument and initialises the instrument, toggle and tag panels. The RefreshWhen methods are
 * what the panels call after equipping or upgrading, and they also report mission progress to
 * MissionManager.
 */
using System.Runtime.CompilerServices;
using DevelopEngine;
using BrareLix;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class InstrumentManager : MonoBehaviour {
    private static InstrumentManager _instance;

    public static InstrumentManager Instance {
        get { return _instance; }
    }

    /// <summary>
    /// Follows the same sequence as TagController.OnEqp: queue the cloud request with ExeCallback,
    /// add the follow-up callback, then call Execute(false).
    /// </summary>
    private void Awake() {
        _instance = this;
        InventoryTransfer.Instance.AdditionCallBack();
        InstrumentInfoManager.Instance.GetAllInstrumentServerInfoByCloud(InventoryTransfer.Instance.ExeCallback);
        InventoryTransfer.Instance.AddCallback(RefreshInsData);
        InventoryTransfer.Instance.Execute(false);
    }

    #region 乐器数据管理

    /// <summary>
    /// 由小到大进行排序
    /// </summary>
    private SortedDictionary<int, InstrumentInfo> _instrumentInfos;

    /// <summary>
    /// Built on first access. Each InstrumentInfo constructor calls Refresh, so instruments built
    /// before the server data has loaded stay IsHave false until RefreshInsData runs again.
    /// </summary>
    public SortedDictionary<int, InstrumentInfo> InstrumentInfos {
        get {
            if (_instrumentInfos == null) {
                InitInsData();
            }
            return _instrumentInfos;
        }
    }

    /// <summary>
    /// 初始化时需要对所有乐器进行数据初始化
    /// 或者重新进来需要批量刷新时调用
    /// </summary>
    private void InitInsData() {
        // Every key of the Musical config becomes one entry. Keys are parsed as ints, and the
        // SortedDictionary keeps them in ascending id order for all the loops below.
        _instrumentInfos = new SortedDictionary<int, InstrumentInfo>();
        var jsonData = ConfigPool.Instance.GetConfigByName(InstrumentInfo.InstrumentBase);
        foreach (var key in jsonData.Keys) {
            var id = int.Parse(key);
            var instrumentInfo = new InstrumentInfo(id);
            InstrumentInfos.Add(id, instrumentInfo);
        }
    }

    private void RefreshInsData() {
        foreach (var pair in InstrumentInfos) {
            RefreshInsDataWithId(pair.Key);
        }
    }

    public void RefreshInsDataWithId(int id) {
        InstrumentInfos[id].Refresh();
    }


    /// <summary>
    /// 注意存储的是 排位
    /// </summary>
    private SortedDictionary<int, int> _orders;

    /// <summary>
    /// 与_instrumentInfos结构相同，只不过保存的是 排位
    /// </summary>
    public SortedDictionary<int, int> Orders {
        get {
            if (_orders == null) {
                InitOrders();
                return _orders;
            }
            return _orders;
        }
    }

    /// <summary>
    /// Maps each id to its 1-based rank in ascending id order; for example, ids 101, 105 and 230
    /// get ranks 1, 2 and 3. The map is built once and not rebuilt afterwards.
    /// </summary>
    private void InitOrders() {
        _orders = new SortedDictionary<int, int>();
        var i = 0;
        foreach (var pair in InstrumentInfos) {
            i++;
            var key = pair.Key;
            _orders.Add(key, i);
        }
    }

    #endregion

    #region 回调区

    public int CurChoseInsId { get; private set; }

    /// <summary>
    /// With id 0 the choice comes from the player's saved instrument. If that is also 0, the loop
    /// takes the first owned instrument in id order, and falls back to the lowest id only when
    /// nothing was chosen before. Example: with nothing chosen, 101 not owned and 105 owned, the
    /// result is 105; with none owned it is 101. A non-zero id missing from InstrumentInfos leaves
    /// the choice unchanged.
    /// </summary>
    public void InitWithId(int id = 0) {
        // Refreshes every instrument first so the IsHave checks below see current server data.
        RefreshInsData();
        //Id为0不修改，认为设置的游戏的
        if (id == 0) {
            if (LoginManager.Instance.userInfo.instrumentId == 0) {
                foreach (var pair in InstrumentInfos) {
                    if (CurChoseInsId == 0) {
                        CurChoseInsId = pair.Key;
                    }
                    if (pair.Value.IsHave) {
                        CurChoseInsId = pair.Key;
                        break;
                    }
                }
            }
            else {
                CurChoseInsId = LoginManager.Instance.userInfo.instrumentId;
            }
        }
        else if (InstrumentInfos.ContainsKey(id)) {
            CurChoseInsId = id;
        }
        if (_isInit == false) {
            Init();
        }
        // InsController gets the settled choice, then InsToggle is switched on and every other
        // ToggleExt off, and the tag list is rebuilt last.
        InsController.Instance.InitWithId(CurChoseInsId);
        InitToggleStatusWithToggle(InsToggle);
        TagController.Instance.InitWithId(0);
    }


    public UIToggle InsToggle;

    public UIToggle TagToggle;

    public void SetCurIns(int id) {
        CurChoseInsId = id;
        RefreshWhenChangeIns();
    }

    //只是右侧刷新
    private void RefreshWhenChangeIns() {
        InsController.Instance.Refresh();
        InsComponentController.Instance.InitWithId(CurChoseInsId);
    }

    //更新装备时
    public void RefreshWhenEqpComponent() {
        // Called by TagController after a tag is equipped and the instrument has been refreshed.
        // It redraws the instrument list, the selected item, the component panel and the tag
        // panel, then reports equip-mission and score-bonus progress.
        InsController.Instance.Refresh();
        InsController.Instance.InsItemControllers[Instance.CurChoseInsId].Refesh();
        InsComponentController.Instance.Refresh();
        TagController.Instance.Refresh();
        InsEqpComponentTask();
        CharUpdateManager.Instance.ScoreAdditionReachTask();
    }

    /// <summary>
    /// 装备某个乐器时，刷新(所有Item刷新是由于只有一个被装备)
    /// 其他需求刷新应该各自调用所需方法
    /// </summary>
    public void RefreshWhenEqpIns() {
        foreach (var item in InsController.Instance.InsItemControllers.Values) {
            item.RefreshEqpStatus();
        }
    }

    //更新乐器时
    public void RefreshWhenUpdateIns() {
        InsComponentController.Instance.Refresh();
        // Indexes InsItemControllers by CurChoseInsId, so an item controller must exist for the
        // selected id.
        InsController.Instance.InsItemControllers[CurChoseInsId].Refesh();
        InsLevelReachTask();
    }


    #endregion

    private void FindGameObjects() {
    }

    private bool _isInit;


    private void Init() {
        _isInit = true;
        FindGameObjects();
    }

    /// <summary>
    /// Each ToggleExt under the container switches itself on only when its own UIToggle is the one
    /// passed, and all the others switch off.
    /// </summary>
    public void InitToggleStatusWithToggle(UIToggle uiToggle) {
        //ui上只有一个toggle是true
        var toggleExts = transform.Find("PanelContainer/ToggleContainer").GetComponentsInChildren<ToggleExt>();
        foreach (var pair in toggleExts) {
            pair.InitWithUiToggle(uiToggle);
        }
    }


    #region 加成获取


    /// <summary>
    /// Sums GetScoreAdditionWithId over every instrument, with unowned ones adding 0. needRefresh
    /// re-reads server data first; otherwise the last refreshed values are used.
    /// </summary>
    public float GetTotalScoreAddition(bool needRefresh = false) {
        if (needRefresh) {
            RefreshInsData();
        }
        var totalScoreAddition = 0f;
        foreach (var pair in InstrumentInfos) {
            var id = pair.Key;
            var insInfo = pair.Value;
            totalScoreAddition += GetScoreAdditionWithId(id);
        }

        return totalScoreAddition;
    }


    /// <summary>
    /// Same as the score total but for life-type tags only, since instruments carry no base life
    /// value.
    /// </summary>
    public float GetTotalLifeAddition(bool needRefresh = false) {
        if (needRefresh) {
            RefreshInsData();
        }
        var totalLifeAddition = 0f;
        foreach (var pair in InstrumentInfos) {
            var id = pair.Key;
            var insInfo = pair.Value;
            totalLifeAddition += GetLifeAdditionWithId(id);
        }

        return totalLifeAddition;
    }


    /// <summary>
    /// Same pattern for crit-type tags.
    /// </summary>
    public float GetTotalCritAddition(bool needRefresh = false) {
        if (needRefresh) {
            RefreshInsData();
        }
        var totalCritAddition = 0f;
        foreach (var pair in InstrumentInfos) {
            var id = pair.Key;
            var insInfo = pair.Value;
            totalCritAddition += GetCritAdditionWithId(id);
        }

        return totalCritAddition;
    }
    /// <summary>
    /// Uses the player's saved instrument rather than CurChoseInsId, and returns 0 when none is
    /// saved.
    /// </summary>
    public float GetCurScoreAddition(bool needRefresh = false) {
        if (needRefresh) {
            RefreshInsData();
        }
        var matchId = LoginManager.Instance.userInfo.instrumentId;
        if (matchId == 0) {
            return 0;
        }
        return GetScoreAdditionWithId(matchId);
    }

    public float GetCurChoseScoreAddition() {
        return GetScoreAdditionWithId(CurChoseInsId);
    }

    /// <summary>
    /// 根据Id获取加成
    /// </summary>
    /// <returns></returns>
    public float GetScoreAdditionWithId(int id) {
        // Throws KeyNotFoundException for an id outside the Musical config. The result is the
        // level bonus plus every equipped tag of score type, and slot id 0 counts as empty.
        // Example: AdditionValue 0.1, HoleIds [3, 0, 7, 0, 0, 0], tag 3 of score type worth 0.05
        // and tag 7 of life type give 0.15.
        var insInfo = InstrumentInfos[id];
        var totalScoreAddition = 0f;
        if (insInfo.IsHave) {
            totalScoreAddition += insInfo.AdditionValue;
            foreach (var holeId in insInfo.HoleIds) {
                if (holeId == 0) {
                    continue;
                }
                var tagInfo = TagDataControlller.Instance.TagInfos[holeId];
                if (tagInfo.InstAdditionType == InstAdditionType.ScoreAddition) {
                    totalScoreAddition += tagInfo.TagValue;
                }
            }
        }
        return totalScoreAddition;
    }


    /// <summary>
    /// Like the score version but without the level bonus, so only life-type tags count.
    /// </summary>
    public float GetLifeAdditionWithId(int id) {
        var insInfo = InstrumentInfos[id];
        var totalLifeAddition = 0f;
        if (insInfo.IsHave) {
            foreach (var holeId in insInfo.HoleIds) {
                if (holeId == 0) {
                    continue;
                }
                var tagInfo = TagDataControlller.Instance.TagInfos[holeId];
                if (tagInfo.InstAdditionType == InstAdditionType.LifeAddition) {
                    totalLifeAddition += tagInfo.TagValue;
                }
            }
        }
        return totalLifeAddition;
    }

    public float GetCritAdditionWithId(int id) {
        var insInfo = InstrumentInfos[id];
        var totalCritAddition = 0f;
        if (insInfo.IsHave) {
            foreach (var holeId in insInfo.HoleIds) {
                if (holeId == 0) {
                    continue;
                }
                var tagInfo = TagDataControlller.Instance.TagInfos[holeId];
                if (tagInfo.InstAdditionType == InstAdditionType.CritAddition) {
                    totalCritAddition += tagInfo.TagValue;
                }
            }
        }

        return totalCritAddition;
    }

    /// <summary>
    /// 获取乐器数量，任务使用
    /// </summary>
    public void InsCountReachTask() {
        // Passes the owned-instrument count to MissionManager for each listed mission id,
        // converted to a string.
        Debug.Log("乐器数量任务 达到" + GetInsCount());
        var missionIds = new List<int> {
            2045, 2056
        };
        foreach (var id in missionIds) {
            MissionManager.Instance.MissionCheck(id.ToString(), GetInsCount());
        }
    }

    public void InsLevelReachTask() {
        Debug.Log("乐器等级任务 达到" + GetTopLevel());
        var missionIds = new List<int> {
            2047, 2052, 2054, 2059, 2062,
            2063, 2066, 2069
        };
        foreach (var id in missionIds) {
            MissionManager.Instance.MissionCheck(id.ToString(), GetTopLevel());
        }
    }

    /// <summary>
    /// Passes a fixed progress value of 1 for the equip mission.
    /// </summary>
    private void InsEqpComponentTask() {
        Debug.Log("乐器装备任务");
        var missionIds = new List<int> {
            2048
        };
        foreach (var id in missionIds) {
            MissionManager.Instance.MissionCheck(id.ToString(), 1);
        }
    }

    /// <summary>
    /// Refreshes all instruments before counting the owned ones, so the count reflects the latest
    /// server data.
    /// </summary>
    public int GetInsCount() {
        RefreshInsData();
        int i = 0;
        foreach (var pair in InstrumentInfos) {
            if (pair.Value.IsHave) {
                i++;
            }
        }

        return i;
    }

    /// <summary>
    /// Returns the highest Level among owned instruments, or 0 when none is owned.
    /// </summary>
    public int GetTopLevel() {
        RefreshInsData();
        int i = 0;
        foreach (var pair in InstrumentInfos) {
            if (pair.Value.IsHave && pair.Value.Level > i) {
                i = pair.Value.Level;
            }
        }

        return i;
    }

    #endregion
}

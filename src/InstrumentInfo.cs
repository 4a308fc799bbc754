/*
 * Holds one instrument's static config and its per-player state. The constructor reads quality,
 * nature, icon and the six hole shapes from the Musical config table. Refresh then copies level,
 * reputation and the six equipped tag ids from the InstrumentServerInfo held by
 * InstrumentInfoManager, and RefreshLevel derives bonus, cost, grade and level cap from the
 * instrument's own level-up table. Nothing here watches the server data, so Refresh has to be
 * called again whenever it changes.
 */
using System.Collections.Generic;
using DevelopEngine;
using LitJson;
using UnityEngine;

public class InstrumentInfo {

    /// <summary>
    /// Id is set first because every config lookup in InitInstrument and RefreshLevel keys on
    /// Id.ToString().
    /// </summary>
    public InstrumentInfo(int id) {
        Id = id;
        InitInstrument();
        Refresh();
    }


    public bool IsHave { get; set; }

    /// <summary>
    /// 乐器的Id，UIEASYINSTRUMENT里面的Id
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 乐器的当前等级, 需要根据等级获取静态的名称(根据InstrumentServerInfo)
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// 当前拥有的声望值
    /// </summary>
    public int CurReputationValue { get; set; }

    public static List<string> QualityNames;

    /// <summary>
    /// 根据InstrumentServerInfo刷新本地数据，(Level)
    /// </summary>
    public void Refresh() {
        // Without a server entry only IsHave changes, and Level, HoleIds and the level values keep
        // what they had. HoleIds stays null if the instrument was never owned, so readers check
        // IsHave first.
        if (InstrumentInfoManager.Instance.InstrumentInfoServerDict.ContainsKey(Id)) {
            IsHave = true;
            //乐器信息的服务器数据
            InstrumentBaseInfo = InstrumentInfoManager.Instance.InstrumentInfoServerDict[Id];
            RefreshLevel();
            RefreshStatus();
        }
        else {
            IsHave = false;
        }
    }


    public QualityType QualityType { get; set; }

    public NatureType NatureType { get; set; }

    /// <summary>
    /// 图片资源
    /// </summary>
    public string Icon { get; set; }


    /// <summary>
    /// Builds HoleTypes in slot order, from index 0 for HoleForm1 up to index 5 for HoleForm6. This
    /// is the same indexing used by HoleIds and by the component sibling index in TagController.
    /// int.Parse throws if a config cell is not an integer.
    /// </summary>
    private void InitInstrument() {
        var quality = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "Quality").ToString());
        QualityType = (QualityType)quality;
        var nature = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "Nature").ToString());
        NatureType = (NatureType)nature;
        Icon = ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "Icon").ToString();
        HoleTypes = new List<TagType>();
        var frequency = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "HoleForm1").ToString());
        HoleTypes.Add((TagType)frequency);
        frequency = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "HoleForm2").ToString());
        HoleTypes.Add((TagType)frequency);
        frequency = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "HoleForm3").ToString());
        HoleTypes.Add((TagType)frequency);
        frequency = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "HoleForm4").ToString());
        HoleTypes.Add((TagType)frequency);
        frequency = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "HoleForm5").ToString());
        HoleTypes.Add((TagType)frequency);
        frequency = int.Parse(ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "HoleForm6").ToString());
        HoleTypes.Add((TagType)frequency);
    }

    #region 等级相关

    public float AdditionValue { get; set; }

    public int CostReputation { get; set; }

    public int Grade { get; set; }

    /// <summary>
    /// 声望不够时
    /// </summary>
    public bool IsGradeUp { get; set; }

    public int LVMax { get; set; }

    /// <summary>
    /// 唱片引起的刷新
    /// </summary>
    private void RefreshLevel() {
        var lv = InstrumentBaseInfo.Level;
        Level = lv;
        CurReputationValue = InstrumentBaseInfo.CurReputationValue;
        // LvUpTable names another config table, read per instrument, whose rows are keyed by level
        // number.
        var lvUpTable = ConfigPool.Instance.GetConfigValue(InstrumentBase, Id.ToString(), "LvUpTable").ToString();
        AdditionValue = float.Parse(ConfigPool.Instance.GetConfigValue(lvUpTable, lv.ToString(), "MusicalValue").ToString());
        CostReputation = int.Parse(ConfigPool.Instance.GetConfigValue(lvUpTable, lv.ToString(), "Reputation").ToString());
        Grade = int.Parse(ConfigPool.Instance.GetConfigValue(lvUpTable, lv.ToString(), "MusicalGrade").ToString());
        // IsGradeUp is true only when this level raises MusicalGrade over the previous level and
        // reputation is below ChargeCost. Example: with grade 1 at level 4 and grade 2 at level 5,
        // level 5 with 40 reputation gives true. The same level with 150 reputation gives false,
        // as does any level that keeps grade 1. Level 1 has no previous row, so it is always
        // false.
        if (lv == 1) {
            IsGradeUp = false;
        }
        else {
            var lastGrade = int.Parse(ConfigPool.Instance.GetConfigValue(lvUpTable, (lv - 1).ToString(), "MusicalGrade").ToString());
            if (lastGrade < Grade && CurReputationValue < ChargeCost) {
                IsGradeUp = true;
            }
            else {
                IsGradeUp = false;
            }
        }
        // LVMax is the row count of the level table; a table with rows for levels 1 to 10 gives
        // 10.
        LVMax = ConfigPool.Instance.GetConfigByName(lvUpTable).Count;
    }

    #endregion

    #region InstrumentServerInfo保存数据

    /// <summary>
    /// 由于客户端，此字段为总值
    /// </summary>
    public InstrumentServerInfo InstrumentBaseInfo;

    /// <summary>
    /// 类型
    /// </summary>
    public List<TagType> HoleTypes;

    /// <summary>
    /// 使用TagId
    /// </summary>
    public List<int> HoleIds;

    public static List<string> TagList = new List<string>() {
        "Square", "Square", "Circle", "Triangle"
    };

    /// <summary>
    /// The list is reused when it exists, so anything holding a reference to it sees the new ids.
    /// Each entry is a tag id, with 0 for an empty slot, at the same index as HoleTypes.
    /// </summary>
    private void RefreshStatus() {
        if (HoleIds == null) {
            HoleIds = new List<int>();
        }
        else {
            HoleIds.Clear();
        }
        HoleIds.Add(InstrumentBaseInfo.HoleForm1);
        HoleIds.Add(InstrumentBaseInfo.HoleForm2);
        HoleIds.Add(InstrumentBaseInfo.HoleForm3);
        HoleIds.Add(InstrumentBaseInfo.HoleForm4);
        HoleIds.Add(InstrumentBaseInfo.HoleForm5);
        HoleIds.Add(InstrumentBaseInfo.HoleForm6);
    }

    #endregion

    public const int ChargeCost = 100;
    public const string InstrumentBase = "Musical";

    static InstrumentInfo() {
        QualityNames = new List<string>();
        QualityNames.Add(string.Empty);
        QualityNames.Add("入门级");
        QualityNames.Add("典藏级");
        QualityNames.Add("传说级");
    }
}

/*
 * Holds one role's display data, level stats, grade limits and upgrade and advance status. These
 * are read from the rolein config and from the role's own level and grade tables. The constructor
 * loads the unchanging fields once, then calls Refresh. Refresh compares the stored RoleInfo with
 * the cached Level and Grade and reloads only the table rows that changed. It recomputes both
 * statuses on every call, because they also depend on inventory counts.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class PlayerUpdateInfo
{
    public const int DefaultRoleId = 1001;

    public PlayerUpdateInfo(int id)
    {
        Id = id;
        InitUnchanged();
        Refresh();
    }

    public void Refresh()
    {
        RoleInfo _info = RoleInfoManager.Instance.GetRoleInfo(Id);
        bool isLevelDirty;
        bool isGradeDirty;
        RefreshLevelGradeData(out isLevelDirty, out isGradeDirty);
        // The grade row is read before the level row. Both load before the status checks, which
        // read MaxlLV, AdvanceDebrisNum, UpdateMoney and UpdateDiamond.
        if (isGradeDirty)
        {
            RefreshGrade();
        }
        if (isLevelDirty)
        {
            RefreshLevel();
        }
        CheckLevelStatus();
        CheckGradeStatus();
    }

    public void InitUnchanged()
    {
        Name = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Name").ToString();
        FullPortrait = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "AllIcon").ToString();
        HeadPortrait = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Headicon").ToString();
        Des = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Text").ToString();
        DebrisId = int.Parse(ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "ChipID").ToString());
        CargoId = int.Parse(ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "CargoID").ToString());

        string _LevelFile = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Lvtable").ToString();
        JsonData _levelFile = ConfigPool.Instance.GetConfigByName(_LevelFile);
        // FullLevel is the row count of the level table, so a 50-row table gives 50.
        FullLevel = _levelFile.Keys.Count;

        string _GradeFile = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Sctable").ToString();
        _levelFile = ConfigPool.Instance.GetConfigByName(_GradeFile);
        // One row is not counted: Grade 0 reads row "0" for its purchase cost. A grade table with
        // rows 0 to 5 therefore gives FullGrade 5.
        FullGrade = (_levelFile.Keys.Count -1);
    }
    /// <summary>
    /// 对比升级信息，判定是否赋值
    /// </summary>
    /// <param name="isLevelDirty"></param>
    /// <param name="isGradeDirty"></param>
    private void RefreshLevelGradeData(out bool isLevelDirty, out bool isGradeDirty)
    {
        var _roleInfo = RoleInfoManager.Instance.GetRoleInfo(Id);
        // No stored record means the role is not owned; both flags are set so the rows for the
        // values assigned below get loaded.
        if (_roleInfo == null)
        {
            isLevelDirty = true;
            isGradeDirty = true;
            // The default role is created at level 1 grade 1, sent to the cloud with no callback
            // and made the current role. Any other role becomes Grade 0 at Level 1, which both
            // status checks treat as not owned.
            if (Id == DefaultRoleId)
            {
                _roleInfo = new RoleInfo();
                _roleInfo.level = 1;
                _roleInfo.grade = 1;
                _roleInfo.id = DefaultRoleId;
                RoleInfoManager.Instance.UpdateRoleInfoCloud(_roleInfo, null);
                LoginManager.Instance.ChangeRole(Id);
                Grade = 1;
                Level = 1;
            }
            else
            {
                Grade = 0;
                Level = 1;
            }
        }
        else
        {
            // Level and Grade start at -1, so on the first refresh with a stored record both are
            // marked dirty unless a stored value is also -1.
            if (Level == _roleInfo.level)
            {
                isLevelDirty = false;
            }
            else
            {
                Level = _roleInfo.level;
                isLevelDirty = true;
            }

            if (Grade == _roleInfo.grade)
            {
                isGradeDirty = false;
            }
            else
            {
                Grade = _roleInfo.grade;
                isGradeDirty = true;
            }
        }
    }
    public int Id { get; set; }

    #region 数据
    /// <summary>
    /// 角色名字
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 立绘Path
    /// </summary>
    public string FullPortrait { get; set; }
    /// <summary>
    /// 头像Path
    /// </summary>
    public string HeadPortrait { get; set; }
    /// <summary>
    /// 介绍
    /// </summary>
    public string Des { get; set; }
    /// <summary>
    /// 碎片
    /// </summary>
    public int DebrisId { get; set; }
    /// <summary>
    /// 贡品Id
    /// </summary>
    public int CargoId { get; set; }
    /// <summary>
    /// 满级等级
    /// </summary>
    public int FullLevel { get; set; }
    /// <summary>
    /// 满阶阶级
    /// </summary>
    public int FullGrade { get; set; }
    /// <summary>
    /// 技能1ID
    /// </summary>
    public int Skill01 { get; set; }
    /// <summary>
    /// 技能2Id
    /// </summary>
    public int Skill02 { get; set; }
    /// <summary>
    /// 技能3Id
    /// </summary>
    public int Skill03 { get; set; }
    /// <summary>
    /// 技能解锁所需要的阶级
    /// </summary>
    public int SkillUnlockNum { get; set; }
    #endregion

    #region 升级信息

    public const string RoleInfoConName = "rolein";

    /// <summary>
    /// -1 means not yet loaded; RefreshLevelGradeData overwrites both values on the first refresh.
    /// </summary>
    public int Level = -1;
    public int Grade = -1;
    /// <summary>
    /// 血量
    /// </summary>
    public int HP { get; set; }
    /// <summary>
    /// 攻击比例
    /// </summary>
    public int ATK { get; set; }
    /// <summary>
    /// 暴击比例
    /// </summary>
    public int CC { get; set; }
    /// <summary>
    /// 升级需要金币
    /// </summary>
    public int UpdateMoney { get; set; }
    /// <summary>
    /// 升级需要钻石
    /// </summary>
    public int UpdateDiamond { get; set; }
    /// <summary>
    /// 升级状态
    /// </summary>
    public RoleLevelStatus LevelStatus { get; set; }


    void RefreshLevel()
    {
        // Reads the row of this role's level table keyed by the current Level as a string.
        string _levelFile = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Lvtable").ToString();
        UpdateMoney = int.Parse(ConfigPool.Instance.GetConfigValue(_levelFile, Level.ToString(), "momey").ToString());
        UpdateDiamond = int.Parse(ConfigPool.Instance.GetConfigValue(_levelFile, Level.ToString(), "diamond").ToString());
        HP = int.Parse(ConfigPool.Instance.GetConfigValue(_levelFile, Level.ToString(), "hp").ToString());
        ATK = int.Parse(ConfigPool.Instance.GetConfigValue(_levelFile, Level.ToString(), "atk").ToString());
        CC = int.Parse(ConfigPool.Instance.GetConfigValue(_levelFile, Level.ToString(), "cc").ToString());
    }

    void CheckLevelStatus()
    {
        // Checks run in priority order and keep only the first match. A role at FullLevel shows
        // UPDATETOP even when short of coins. NOSCALE_UPDATE appears only when diamonds and coins
        // suffice but Level has reached the grade's MaxlLV.
        if (Grade == 0)
        {
            LevelStatus = RoleLevelStatus.HAVE_NONE;
        }
        else if (Level == FullLevel)
        {
            LevelStatus = RoleLevelStatus.UPDATETOP;
        }
        else if (UpdateDiamond > InventoryTransfer.GetCountWithId(InventoryTransfer.DiaId))
        {
            LevelStatus = RoleLevelStatus.NODIAMOND_UPDATE;
        }
        else if (UpdateMoney > InventoryTransfer.GetCountWithId(InventoryTransfer.CoinId))
        {
            LevelStatus = RoleLevelStatus.NOMONEY_UPDATE;
        }
        else if (Level >= MaxlLV)
        {
            LevelStatus = RoleLevelStatus.NOSCALE_UPDATE;
        }
        else
        {
            LevelStatus = RoleLevelStatus.CAN_UPDATE;
        }
    }

    #endregion

    #region 阶级信息
    /// <summary>
    /// 最高等级
    /// </summary>
    public int MaxlLV { get; set; }
    /// <summary>
    /// 升级需要碎片
    /// </summary>
    public int AdvanceDebrisNum { get; set; }
    /// <summary>
    /// 进阶状态
    /// </summary>
    public RoleGradeStatus GradeStatus { get; set; }

    void RefreshGrade()
    {
        // Reads the current Grade's row. For an unowned role this is row 0, whose debris value is
        // the purchase cost.
        string _gradeFile = ConfigPool.Instance.GetConfigValue(RoleInfoConName, Id.ToString(), "Sctable").ToString();
        MaxlLV = int.Parse(ConfigPool.Instance.GetConfigValue(_gradeFile, Grade.ToString(), "maxlv").ToString());
        AdvanceDebrisNum = int.Parse(ConfigPool.Instance.GetConfigValue(_gradeFile, Grade.ToString(), "debris").ToString());
    }

    void CheckGradeStatus()
    {
        // Grade 0 chooses between the buy statuses by comparing held debris to AdvanceDebrisNum.
        // For owned roles, reaching FullGrade takes precedence over the debris check. An equal
        // count is enough, so 10 debris held against a cost of 10 gives CAN_ADVACNCE.
        if (Grade == 0)
        {
            GradeStatus = AdvanceDebrisNum <= InventoryTransfer.GetCountWithId(DebrisId) ? RoleGradeStatus.CAN_BUY : RoleGradeStatus.NO_BUY;
        }
        else if(Grade >= FullGrade)
        {
            GradeStatus = RoleGradeStatus.ADVANCETOP;
        }
        else if (AdvanceDebrisNum <= InventoryTransfer.GetCountWithId(DebrisId))
        {                    
            GradeStatus = RoleGradeStatus.CAN_ADVACNCE;
        }
        else
        {
            GradeStatus = RoleGradeStatus.NO_ADVACNCE;
        }
    }

    #endregion
   

   
}

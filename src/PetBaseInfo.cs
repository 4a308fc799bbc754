/*
 * Holds one pet's configuration and ownership data. The constructor stores Id, reads the values
 * that do not change (skill, source, star count, part costs, icon) from the "PetBuy_Base" and
 * skill tables, then calls Refresh. Refresh checks PetInfoManager's dictionary. For an owned pet
 * it rebuilds the six-entry IsBuy and IsEqp lists from the PetInfo flags. It also rebuilds the
 * part item ids, part bonuses, grade and body bonus from the pet's own project table, using the
 * row for its current star count. Every part list is indexed 0 to 5, matching Part1 to Part6.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
[System.Serializable]
public class PetBaseInfo
{

    public PetInfo PetInfo;
    public bool IsHave;
    public int Id;
    /// <summary>
    /// IsBuy and IsEqp hold the 0/1 BuyPartN and EqpPartN values, index 0 for part 1.
    /// </summary>
    public List<int> IsBuy;
    public List<int> IsEqp;
    /// <summary>
    /// The item id of each part at the current star level. It is rebuilt on every Refresh because
    /// the star row can change.
    /// </summary>
    public List<int> PartItemId;
    public List<float> PartItemAdd;

    /// <summary>
    /// Filled once by the constructor and never cleared.
    /// </summary>
    public List<int> PartCost;

    public PetBaseInfo(int id)
    {
        Id = id;
        // InitUnchange runs only here; Refresh is the part callers re-run later.
        InitUnchange();
        Refresh();
    }
    void InitUnchange()
    {
        if (PartCost == null)
        {
            PartCost = new List<int>();
        }

        PetSkiilName = GetSkillName();
        PetSkillDes = GetSkillDes();
        PetSkillId = GetSkillId();
        Source = GetSource();
        StarMax = GetStarMax();
        InitPartCost();
        Icon = ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), "Icon").ToString();
    }
    public void Refresh()
    {
        if (PetInfoManager.Instance.PetInfoDict.ContainsKey(Id))
        {
            IsHave = true;
            if (PartItemAdd == null)
            {
                PartItemAdd = new List<float>();
            }
            if (IsBuy == null)
            {
                IsBuy = new List<int>();
            }
            if (IsEqp == null)
            {
                IsEqp = new List<int>();
            }
            if (PartItemId == null)
            {
                PartItemId = new List<int>();
            }
            // Assigned before RefreshStatus and RefreshStar, which both read it.
            PetInfo = PetInfoManager.Instance.PetInfoDict[Id];
            RefreshStatus();
            RefreshStar();
        }

        else
        {
            // The lists are left as they were. For a pet never owned since construction they stay
            // null.
            IsHave = false;
        }
    }
    /// <summary>
    /// Appends six costs without clearing, so it relies on being called only from the constructor
    /// path.
    /// </summary>
    void InitPartCost()
    {
        // int.Parse throws if a config cell is not an integer string.
        int tCost1 = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Part1).ToString());
        int tCost2 = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Part2).ToString());
        int tCost3 = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Part3).ToString());
        int tCost4 = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Part4).ToString());
        int tCost5 = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Part5).ToString());
        int tCost6 = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Part6).ToString());
        PartCost.Add(tCost1);
        PartCost.Add(tCost2);
        PartCost.Add(tCost3);
        PartCost.Add(tCost4);
        PartCost.Add(tCost5);
        PartCost.Add(tCost6);
    }
    void RefreshStatus()
    {
        // Clearing first keeps both lists at exactly six entries across repeated refreshes.
        IsBuy.Clear();
        IsEqp.Clear();
        IsBuy.Add(PetInfo.BuyPart1);
        IsBuy.Add(PetInfo.BuyPart2);
        IsBuy.Add(PetInfo.BuyPart3);
        IsBuy.Add(PetInfo.BuyPart4);
        IsBuy.Add(PetInfo.BuyPart5);
        IsBuy.Add(PetInfo.BuyPart6);
        IsEqp.Add(PetInfo.EqpPart1);
        IsEqp.Add(PetInfo.EqpPart2);
        IsEqp.Add(PetInfo.EqpPart3);
        IsEqp.Add(PetInfo.EqpPart4);
        IsEqp.Add(PetInfo.EqpPart5);
        IsEqp.Add(PetInfo.EqpPart6);
    }
    void RefreshStar()
    {
        PartItemId.Clear();
        PartItemAdd.Clear();
        // The pet's project name names a second table whose rows are keyed by star count.
        string tString = ConfigPool.Instance.GetConfigValue("PetBuy_Base", PetInfo.id.ToString(), Data.Pet_Project).ToString();
        int tItemId1 = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "Part1ItemID").ToString());
        int tItemId2 = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "Part2ItemID").ToString());
        int tItemId3 = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "Part3ItemID").ToString());
        int tItemId4 = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "Part4ItemID").ToString());
        int tItemId5 = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "Part5ItemID").ToString());
        int tItemId6 = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "Part6ItemID").ToString());
        float tAdd1 = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "PartAdd1").ToString());
        float tAdd2 = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "PartAdd2").ToString());
        float tAdd3 = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "PartAdd3").ToString());
        float tAdd4 = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "PartAdd4").ToString());
        float tAdd5 = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "PartAdd5").ToString());
        float tAdd6 = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "PartAdd6").ToString());
        Grade = int.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), Data.Grade).ToString());
        // IsGradeUp compares this star row's grade with the previous row's. Example: row 2 grade 1
        // and row 3 grade 2 at 3 stars gives true. Star 1 has no previous row, so it is false.
        if (PetInfo.Starts == 1)
        {
            IsGradeUp = false;
        }
        else
        {
            int tLastGrade = int.Parse(ConfigPool.Instance.GetConfigValue(tString, (PetInfo.Starts - 1).ToString(), Data.Grade).ToString());
            if (tLastGrade < Grade)
            {
                IsGradeUp = true;
            }
            else
            {
                IsGradeUp = false;
            }
        }
        BodyAdd = float.Parse(ConfigPool.Instance.GetConfigValue(tString, PetInfo.Starts.ToString(), "BodyAdd").ToString());
        PartItemId.Add(tItemId1);
        PartItemId.Add(tItemId2);
        PartItemId.Add(tItemId3);
        PartItemId.Add(tItemId4);
        PartItemId.Add(tItemId5);
        PartItemId.Add(tItemId6);
        PartItemAdd.Add(tAdd1);
        PartItemAdd.Add(tAdd2);
        PartItemAdd.Add(tAdd3);
        PartItemAdd.Add(tAdd4);
        PartItemAdd.Add(tAdd5);
        PartItemAdd.Add(tAdd6);
    }
    #region Unchange
    /// <summary>
    /// Values set once in InitUnchange, except BodyAdd, Grade and IsGradeUp, which RefreshStar
    /// rewrites.
    /// </summary>
    public string PetSkiilName { get; set; }
    public int PetSkillId { get; set; }
    public string PetSkillDes { get; set; }
    public float BodyAdd { get; set; }
    public int Source { get; set; }
    public int Grade { get; set; }
    public bool IsGradeUp { get; set; }
    public int StarMax { get; set; }

    public string Icon { get; set; }
    int GetSource()
    {
        return int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Source).ToString());
    }
    /// <summary>
    /// A skill id of 0 yields null. Otherwise the description's "$1" and "$2" are replaced with
    /// skillParam1 and skillParam2, so params 10 and 5 turn "$1 for $2" into "10 for 5".
    /// </summary>
    string GetSkillDes()
    {
        int tSkillId = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.PetSkill_ID).ToString());
        if (tSkillId != 0)
        {
            int tInt1 = int.Parse(ConfigPool.Instance.GetConfigValue(Data.PetSkill_Base, tSkillId.ToString(), Data.skillParam1).ToString());
            int tInt2 = int.Parse(ConfigPool.Instance.GetConfigValue(Data.PetSkill_Base, tSkillId.ToString(), Data.skillParam2).ToString());
            string tSkullDes = (ConfigPool.Instance.GetConfigValue(Data.PetSkill_Base, tSkillId.ToString(), Data.Describe).ToString()
            .Replace("$1", tInt1.ToString())).Replace("$2", tInt2.ToString()
            );
            return tSkullDes;
        }

        return null;
    }


    string GetSkillName()
    {
        int tSkillId = int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.PetSkill_ID).ToString());
        if (tSkillId != 0)
        {
            return ConfigPool.Instance.GetConfigValue(Data.PetSkill_Base, tSkillId.ToString(), Data.Skill_Name).ToString();
        }
        return null;
    }
    /// <summary>
    /// Returns 0 for a pet without a skill, the same value the name and description lookups test
    /// for.
    /// </summary>
    int GetSkillId()
    {
        return int.Parse(ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.PetSkill_ID).ToString());
    }
    /// <summary>
    /// Counts the rows of the pet's project table, one per star level, so rows "1" to "5" give 5.
    /// </summary>
    int GetStarMax()
    {

        string tString = ConfigPool.Instance.GetConfigValue("PetBuy_Base", Id.ToString(), Data.Pet_Project).ToString();
        JsonData keys = ConfigPool.Instance.GetConfigByName(tString);
        return keys.Keys.Count;
    }
    #endregion
}

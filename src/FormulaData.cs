using System.Collections.Generic;
using DYUnityLib;
using FormulaBase;
using LitJson;

/// <summary>
/// The game's formula list and the names of the config tables that ConfigPool loads.
/// </summary>
public class FormulaData
{
    private static FormulaData instance = null;

    public static FormulaData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FormulaData();
            }
            return instance;
        }
    }

    /// <summary>
    /// The named formula definitions (FormulaManager.CreateFormula by name). None are defined:
    /// CustomFormula.Result computes each formula by its index.
    /// </summary>
    public FormulaStruct[] Formulas = new FormulaStruct[0];

    /// <summary>
    /// Every table read through ConfigPool: the fixed names below, then the per-level and per-pet
    /// tables that those tables name in their columns.
    /// </summary>
    public string[] ConfigNames;

    // Tables that the code reads by a fixed name.
    private static readonly string[] FixedConfigNames = new string[]
    {
        "stage", "nodedata", "FreemodeEasy_Base", "FreemodeHard_Base", "DownSongs_Base",
        "Condition_Base", "Evaluate_Addition", "Loot_Base", "FightSong_Base", "Task_Base",
        "Notice", "Mail", "LanguageConfig", "Explain_Base", "Tips_Base", "NameRandom",
        "PopupConf", "Mark_Base", "Prop_base", "PropBlend", "Item_Base", "ItemCategory",
        "Commodity", "Market", "BuyCoin_Base", "BuyDiamond_Base", "BuyPackage_Base",
        "rolein", "Talk_Base", "PetBuy_Base", "PetSkill_Base", "Musical", "MusicalTags",
    };

    // Columns whose values name further tables: table -> columns.
    private static readonly string[][] TableColumns = new string[][]
    {
        new string[] { "rolein", "Lvtable", "Sctable" },
        new string[] { "Musical", "LvUpTable" },
        new string[] { "PetBuy_Base", "Pet_Project" },
    };

    private FormulaData()
    {
        List<string> names = new List<string>(FixedConfigNames);
        for (int i = 0; i < TableColumns.Length; i++)
        {
            AddNamedTables(names, TableColumns[i]);
        }
        ConfigNames = names.ToArray();
    }

    private static void AddNamedTables(List<string> names, string[] tableAndColumns)
    {
        JsonData table = ConfigLoader.Instance.LoadAsJsonData(tableAndColumns[0]);
        if (table == null || !(table.IsObject || table.IsArray))
        {
            return;
        }
        for (int row = 0; row < table.Count; row++)
        {
            JsonData data = table[row];
            if (data == null || !data.IsObject)
            {
                continue;
            }
            for (int c = 1; c < tableAndColumns.Length; c++)
            {
                string column = tableAndColumns[c];
                if (!data.Keys.Contains(column) || data[column] == null)
                {
                    continue;
                }
                string name = data[column].ToString();
                if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                {
                    names.Add(name);
                }
            }
        }
    }
}

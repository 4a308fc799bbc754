/*
 * Shared UI constants and helpers. It holds the enabled and disabled tint colors, four string
 * lists indexed by grade (sprite names, pet sprite names, display names and short names), and two
 * helpers that show or hide a button's lock overlay.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 一些常量
/// </summary>
public class ConstUtilities : MonoBehaviour {

    public static Color EnableColor = Color.white;
    public static Color DisableColor;
    
    /// <summary>
    /// The static constructor fills DisableColor from an HTML hex string. If parsing fails, it logs
    /// an error and changes EnableColor to gray.
    /// </summary>
    static ConstUtilities()
    {
        if (!ColorUtility.TryParseHtmlString("#838383FF", out DisableColor))
        {
            Debug.LogError("解析颜色出错");
            EnableColor = Color.gray;
        }
    }

    /// <summary>
    /// Each of the four grade lists has six entries, so a grade index from 0 to 5 is valid in all
    /// of them.
    /// </summary>
    public static List<string> Grades = new List<string>()
    {
        "baibai",
        "baibai",
        "lvlv",
        "lanlan",
        "zizi",
        "dikuang_dangqian"
    };

    public static List<string> PetGrades = new List<string>()
    {
        "beiban_bai0",
        "beiban_bai0",
        "lvlv",
        "beiban_lan",
        "beiban_zi",
        "beiban_cheng"
    };



    public static List<string> GradesNames = new List<string>()
    {
        {"灰色"},
        {"白色"},
        {"绿色"},
        {"蓝色"},
        {"紫色"},
        {"橙色"}
    };

    public static List<string> GradesLittle = new List<string>()
    {
        "hui",
        "bai",
        "lv",
        "lan",
        "zi",
        "cheng"
    };

    public static void SetButtonEnable(UIButton button)
    {
        // Needs a child named "_lock". Transform.Find returns null when that child is missing, and
        // the call then throws.
        button.transform.Find("_lock").gameObject.SetActive(false);
    }

    public static void SetButtonDisable(UIButton button)
    {
        button.transform.Find("_lock").gameObject.SetActive(true);
    }
}

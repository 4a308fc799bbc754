/*
 * Static lookup tables and string constants shared by the role screens; the static constructor
 * fills both tables before first use.
 */
using UnityEngine;
using System.Collections.Generic;


public class RoleCons
{
    public static Dictionary<int, string> RoleGrades;

    public static Dictionary<int, string> RoleNames;

    static RoleCons()
    {
        // Grades 0 to 5 map to names; a grade outside that range is not a key.
        RoleGrades = new Dictionary<int, string>();
        RoleGrades.Add(0, "wutai");
        RoleGrades.Add(1, "wutai_1");
        RoleGrades.Add(2, "wutai_2");
        RoleGrades.Add(3, "wutai_3");
        RoleGrades.Add(4, "wutai_4");
        RoleGrades.Add(5, "wutai_5");

        RoleNames = new Dictionary<int, string>();
        // Keys are the same four role ids as the show prefab table in RoleAnimationController.
        RoleNames.Add(1001, "3");
        RoleNames.Add(2002, "4");
        RoleNames.Add(3003, "2");
        RoleNames.Add(4004, "1");

    }


    public const string Purchase = "购买";
    public const string Compose = "合成";
    public const string Advance = "进阶";
    public const string Update = "升级";
    public const string FullClass = "满级";

    public const string YellowBtnM = "btn_huang_zhong";
    public const string GreenBtnM = "btn_lingqu_d";
    public const string YellowBtnL = "btn_huang_da";
    public const string GreenBtnL = "btn_lv_da";

}

using UnityEngine;

public class PlayerDAta2{
    public static FormulaBase.FormulaHost tempRole;

    /// <summary>
    /// 金钱
    /// 
    /// </summary>
    public static int TempMoney;

    /// <summary>
    /// 钻石
    /// </summary>
    public static int Diamond;

}

/*
 * Holds a static table, filled in the static constructor, that Billing uses to turn an index into
 * the alias passed to the native pay call.
 */
using System.Collections.Generic;
using UnityEngine;


public class YiJieIndexConverter {
    /// <summary>
    /// 易接码与本游戏内部计费点码的转换。
    /// Key为易接码，Value为本游戏计费点码
    /// </summary>
    public static Dictionary<string,string> IndexToAlias = new Dictionary<string, string>();

    static YiJieIndexConverter() {
        // In each entry the value is one below its key, so 003 maps to 002.
        IndexToAlias.Add("001", "000");
        IndexToAlias.Add("002", "001");
        IndexToAlias.Add("003", "002");
        IndexToAlias.Add("004", "003");
        IndexToAlias.Add("005", "004");
        IndexToAlias.Add("006", "005");
        IndexToAlias.Add("007", "006");
    }
}

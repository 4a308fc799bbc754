/*
 * Maps the three-digit billing indexes "001" to "007" onto the alias strings that
 * TelAndroidChannel passes to the SDK; any other key is absent and gets rejected there.
 */
using System.Collections.Generic;

public class TelpayIndexConverter
{
    static public Dictionary<string, string> IndexToAlias;
    static TelpayIndexConverter()
    {
        IndexToAlias = new Dictionary<string, string>();
        IndexToAlias.Add("001", "TOOL1");
        IndexToAlias.Add("002", "TOOL2");
        IndexToAlias.Add("003", "TOOL3");
        IndexToAlias.Add("004", "TOOL4");
        IndexToAlias.Add("005", "TOOL5");
        IndexToAlias.Add("006", "TOOL6");
        IndexToAlias.Add("007", "TOOL7");
    }
}

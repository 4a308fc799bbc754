/*
 * Holds a static lookup from billing index strings to App Store product aliases. The static
 * constructor fills it with ten fixed entries before first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppStoreIndexConverter 
{
    public static Dictionary<string, string> IndexToAlias =new Dictionary<string, string>();

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each index may appear only once in this table.
	/// </summary>
	static AppStoreIndexConverter()
	{
		IndexToAlias.Add("001", "a000");
		IndexToAlias.Add("002", "a001");
		IndexToAlias.Add("003", "a002");
		IndexToAlias.Add("004", "a003");
		IndexToAlias.Add("005", "a004");
		IndexToAlias.Add("006", "a005");
		IndexToAlias.Add("007", "a006");
		IndexToAlias.Add("008", "a007");
		IndexToAlias.Add("009", "a008");
		IndexToAlias.Add("010", "a009");
	}
}

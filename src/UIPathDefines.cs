using UnityEngine;

public class UIPathDefines {
	public const string UI_PREFAB = "Prefabs/MainUI/";
	public const string UI_PREFAB_SUBUI = "";

	/// <summary>
	/// 获取UI预制体路径
	/// </summary>
	/// <returns>The UIs oath by type.</returns>
	public static string GetPrefabsOathByType(UIType _uiType){
		string _uiUrl = string.Empty;
		// Prefab path is the folder plus the enum name, e.g. "Prefabs/MainUI/ChapterSongSelectUI".
		_uiUrl = UI_PREFAB + _uiType.ToString();
		return _uiUrl;
	}
}

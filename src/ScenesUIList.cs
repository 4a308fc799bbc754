using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 每个场景可以显示的窗体列表
/// </summary>
public class ScenesUIList {
	/// <summary>
	/// 开始场景的UI列表
	/// </summary>
	public static List<string> startSceneUIList = new List<string>(){"", "", "",};

	/// <summary>
	/// 主场景的UI列表
	/// </summary>
	public static List<string> mainSceneUIList = new List<string>
	{
		UIType.ManiInterfaceUI.ToString(),
		UIType.ChapterSongSelectUI.ToString(),
		UIType.ActivityPopup.ToString(),
		UIType.BuyCoinPopup.ToString(),
		UIType.BuyDiamondPopup.ToString(),
		UIType.BuyPhysicalPopup.ToString(),
		UIType.ReceivePackage.ToString(),
		UIType.SignRewardPopup.ToString(),
		UIType.DownloadSoundPopup.ToString(),
		UIType.UserRankPanel.ToString(),
        UIType.SettingPanel.ToString(),
        UIType.UserCenterPanel.ToString(),
        UIType.NoticePanel.ToString(),
        UIType.FightSongModePopup.ToString (),
        "payPanel",
	};

    /// <summary>
    /// 游戏场景
    /// </summary>
    public static List<string> gameSceneUIList = new List<string>
	{
        UIType.BuyPhysicalPopup.ToString(),
        UIType.FightMenuPanel.ToString(),
        "payPanel",
        UIType.PausePanel.ToString(),
        UIType.SuccessPanel.ToString(),
        UIType.FailPanel.ToString(),
        UIType.OccupyFailPanel.ToString()
	};
}

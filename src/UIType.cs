/// <summary>
/// The UIManagers panels. Each name is the panel's prefab name under Prefabs/MainUI/ and its
/// key in ScenesUIList.
/// </summary>
public enum UIType
{
    ManiInterfaceUI,
    ChapterSongSelectUI,
    ActivityPopup,
    BuyCoinPopup,
    BuyDiamondPopup,
    BuyPhysicalPopup,
    ReceivePackage,
    SignRewardPopup,
    DownloadSoundPopup,
    UserRankPanel,
    SettingPanel,
    UserCenterPanel,
    NoticePanel,
    FightSongModePopup,
    payPanel,
    FightMenuPanel,
    PausePanel,
    SuccessPanel,
    FailPanel,
    OccupyFailPanel,
}

/// <summary>
/// Popup ids of PopupInfo.PopupInfoShow.
/// </summary>
public static class PopupInfoType
{
    /// <summary>
    /// Buy a song with diamonds.
    /// </summary>
    public const int UnlockSong = 4;
}

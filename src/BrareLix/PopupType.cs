namespace BrareLix
{
    /// <summary>
    /// Kind of popup window. The name is the window's child object under the PopupManager; the
    /// value is the Type column of the PopupConf config.
    /// </summary>
    public enum PopupType
    {
        PopupPrompt = 1,
        FlashPrompt = 2,
        OptionalPopup = 3,
        OptionalArgOnePopup = 4,
        PopupPromptArgOne = 5,
    }
}

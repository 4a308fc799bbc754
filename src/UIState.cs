/// <summary>
/// State of the adventure UI (UIManage).
/// </summary>
public enum UIState
{
    UISTATE_FBFAIL,
    UISTATE_FBEXIT,
    UISTATE_CLEAR,
}

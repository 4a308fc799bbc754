/// <summary>
/// Which game start the stamina prompt (JFPanelUI) leads to.
/// </summary>
public enum JFType
{
    Free,
    ordinary,
    Pass,
    Seize,
    Song,
}

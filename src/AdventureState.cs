/// <summary>
/// Which page the adventure panel shows.
/// </summary>
public enum AdventureState
{
    ADVENTURE_MAINMENU,
    ADVENTURE_PREPARE,
}

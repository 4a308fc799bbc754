/// <summary>
/// What the box opening screen shows: the opening, or the result of one or ten draws.
/// </summary>
public enum ViewMode
{
    Opening,
    Once,
    TenTimes,
}

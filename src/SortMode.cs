/// <summary>
/// Inventory filter tab (an inspector value, stored by number).
/// </summary>
public enum SortMode
{
    All,
    Role,
    Pet,
    Instrument,
    Others,
}

/// <summary>
/// Number of boxes opened at once.
/// </summary>
public enum OpenMode
{
    Once,
    TenTimes,
}

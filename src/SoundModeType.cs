/// <summary>
/// Song mode. Free mode is 0; None, the start value, means no mode chosen yet.
/// </summary>
public enum SoundModeType
{
    None = -1,
    Freemode_Base = 0,
    XXXXXX_Base = 1,
    YYYYYY_Base = 2,
}

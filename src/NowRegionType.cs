/// <summary>
/// Fight-song map region; the value is the region's index in the region list (0 to 3).
/// </summary>
public enum NowRegionType
{
    ChaoXian = 0,
    Hesiwornide = 1,
    HJX = 2,
    Rokot = 3,
}

/// <summary>
/// Source of virtual currency gained, as reported to TalkingData.
/// </summary>
public enum GetInventedBi_Type
{
    TaskGet,
    VideoGet,
    ActivityGet,
    DownSongGet,
    BuyGet,
    CardGet,
    FightSongGet,
}

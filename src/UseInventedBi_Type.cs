/// <summary>
/// Use of virtual currency spent, as reported to TalkingData.
/// </summary>
public enum UseInventedBi_Type
{
    BuyPhysical,
    BuyGold,
    LockSong,
    Revive,
    BuyProp,
}

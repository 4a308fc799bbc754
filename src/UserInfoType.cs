/// <summary>
/// Which part of the player's data changed or is being bought.
/// </summary>
public enum UserInfoType
{
    All,
    MultiValues1,
    coin,
    diamond,
    instrumentId,
    key,
    nick,
    other,
    petId,
    physical,
    prestige,
    reward,
    roleType,
    star,
    task,
    vip,
}

/// <summary>
/// Buff bought on the pay panel; the values are the buff types that the tool items pass.
/// </summary>
public enum PayType
{
    score = 1,
    hp = 2,
    coin = 3,
}

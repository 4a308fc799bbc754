/// <summary>
/// State of a pet equipment slot.
/// </summary>
public enum EqpStatus
{
    Eqped,
    HaveNoPet,
    OpenAndHave,
    OpenAndCanBlend,
    OpenAndHavNone,
    NotOpenEnoughCurrency,
    NotOpenNoCurrency,
}

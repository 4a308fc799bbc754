/// <summary>
/// Instrument quality, from the Musical config column Quality; the value indexes
/// InstrumentInfo.QualityNames.
/// </summary>
public enum QualityType
{
    Primary = 1,
    Rarity = 2,
    Legend = 3,
}

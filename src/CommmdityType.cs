/// <summary>
/// Store tab (an inspector value, stored by number).
/// </summary>
public enum CommmdityType
{
    Sale,
    All,
    Role,
    Pet,
    Instrument,
    Others,
}

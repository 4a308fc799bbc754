/// <summary>
/// Instrument element, from the Musical config column Nature; the value picks the hit effect set.
/// </summary>
public enum NatureType
{
    General = 0,
    Fire = 1,
    Ice = 2,
    Thunder = 3,
}

/// <summary>
/// Whether an instrument can be upgraded.
/// </summary>
public enum EnergyStatus
{
    HaveNone,
    FullClass,
    Cannot,
    Can,
}

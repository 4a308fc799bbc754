/// <summary>
/// Whether a pet can be upgraded.
/// </summary>
public enum UpdateStatus
{
    HaveNone,
    FullClass,
    NotEnoughEqp,
    CanUpdate,
}

/// <summary>
/// Whether a role can level up, and what is missing.
/// </summary>
public enum RoleLevelStatus
{
    HAVE_NONE,
    UPDATETOP,
    NODIAMOND_UPDATE,
    NOMONEY_UPDATE,
    NOSCALE_UPDATE,
    CAN_UPDATE,
}

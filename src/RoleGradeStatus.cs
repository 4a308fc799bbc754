/// <summary>
/// Unlock and advance state of a role.
/// </summary>
public enum RoleGradeStatus
{
    LOCK_NOCALL,
    LOCK_CALL,
    CAN_BUY,
    NO_BUY,
    ADVANCETOP,
    CAN_ADVACNCE,
    NO_ADVACNCE,
}

/// <summary>
/// Unlock and advance state of a role. An unowned role is bought with diamonds while its fragments
/// fall short (NO_BUY, shown as LOCK_NOCALL) and called with fragments once they cover the cost
/// (CAN_BUY, shown as LOCK_CALL).
/// </summary>
public enum RoleGradeStatus
{
    LOCK_NOCALL,
    LOCK_CALL,
    ADVANCETOP,
    CAN_ADVACNCE,
    NO_ADVACNCE,
    CAN_BUY = LOCK_CALL,
    NO_BUY = LOCK_NOCALL,
}

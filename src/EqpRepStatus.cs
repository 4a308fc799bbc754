/// <summary>
/// What fitting a tag into an instrument slot does.
/// </summary>
public enum EqpRepStatus
{
    None,
    Replace,
    Eqp,
}

/// <summary>
/// Whether opening a box costs currency.
/// </summary>
public enum PayMode
{
    Pay,
    NoPay,
}

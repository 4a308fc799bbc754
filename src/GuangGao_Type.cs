/// <summary>
/// Reward of a watched advertisement.
/// </summary>
public enum GuangGao_Type
{
    Diamonds,
    Revive,
}

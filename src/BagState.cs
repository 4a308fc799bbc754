/// <summary>
/// What the bag panel is opened for.
/// </summary>
public enum BagState
{
    BAG_ROLELVSHOW,
}

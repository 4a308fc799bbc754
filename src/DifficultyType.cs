/// <summary>
/// Song difficulty; Easy is 0.
/// </summary>
public enum DifficultyType
{
    Easy = 0,
    Hard = 1,
}

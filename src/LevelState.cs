/// <summary>
/// State of an adventure level: below 2 it is closed; from 2 up it is open with (value - 1) stars.
/// </summary>
public enum LevelState
{
    LEVEL_LOCK = 0,
    LEVEL_CLOSE = 1,
    LEVEL_STAR1 = 2,
    LEVEL_STAR2 = 3,
    LEVEL_STAR3 = 4,
}

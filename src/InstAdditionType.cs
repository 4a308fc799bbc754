/// <summary>
/// What a tag adds to, from the MusicalTags config column TagsType1.
/// </summary>
public enum InstAdditionType
{
    ScoreAddition = 1,
    LifeAddition = 2,
    CritAddition = 3,
}

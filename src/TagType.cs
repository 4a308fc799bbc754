/// <summary>
/// Shape of an instrument slot and of the tag that fits it, from the config columns HoleForm1-6
/// and TagsGrade; the value indexes InstrumentInfo.TagList. None is a slot the instrument lacks.
/// </summary>
public enum TagType
{
    None = 0,
    Square = 1,
    Circle = 2,
    Triangle = 3,
}

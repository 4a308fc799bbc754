/// <summary>
/// Horizontal alignment for UIPositionController.
/// </summary>
public enum HorizontalType
{
    LEFT,
    CENTER,
    RIGHT,
}

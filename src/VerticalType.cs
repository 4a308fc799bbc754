/// <summary>
/// Vertical alignment for UIPositionController.
/// </summary>
public enum VerticalType
{
    CENTER,
}

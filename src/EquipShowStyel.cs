/// <summary>
/// How the equipment panel shows an item.
/// </summary>
public enum EquipShowStyel
{
    EQUIPSHOW_EQUIPSALE,
}

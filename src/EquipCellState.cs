/// <summary>
/// What the character panel's equipment cells are showing.
/// </summary>
public enum EquipCellState
{
    NONE,
    EQUIP_BAG,
    EQUIP_SHOWEQUIP,
}

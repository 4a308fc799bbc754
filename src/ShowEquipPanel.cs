/// <summary>
/// The equipment show panel: only how it shows an item is known of it.
/// </summary>
public class ShowEquipPanel
{
    public static EquipShowStyel g_EquipShowStyel;
}

/// <summary>
/// Screen names for UIManager (see also UIName).
/// </summary>
public static class UISceneName
{
    public const string UIScene_PropertyBlend = "UIScene_PropertyBlend";
    public const string UIScene_InventoryProperty = "UIScene_InventoryProperty";
}

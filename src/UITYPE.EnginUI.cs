/// <summary>
/// The popups of Engin_UIManager; the value indexes its Prefable_UI list.
/// </summary>
public enum UITYPE
{
}

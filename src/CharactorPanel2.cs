/// <summary>
/// The level-up character panel: only what it is showing is known of it.
/// </summary>
public class CharactorPanel2
{
    public static CharactorPanel2State m_PanelState;
}

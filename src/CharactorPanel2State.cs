/// <summary>
/// What the level-up character panel is showing.
/// </summary>
public enum CharactorPanel2State
{
    CHARACTOR_ITMESHOW,
    CHARACTOR_LVUPMATERIAL,
}

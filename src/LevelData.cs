/// <summary>
/// One level of the level-select screen: its id, name, number label ("1_01") and state.
/// </summary>
public class LevelData
{
    public ushort m_id;
    public string m_levelName;
    public string m_levelNb;
    public LevelState m_LevelState;
}

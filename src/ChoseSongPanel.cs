using UnityEngine;

/// <summary>
/// The panel the level-select screen opens for a chosen level: it keeps the level's index for the
/// song choice that follows.
/// </summary>
public class ChoseSongPanel : MonoBehaviour
{
    public uint m_levelIndex;

    public void InitChoseSongPanel(uint _levelIndex)
    {
        m_levelIndex = _levelIndex;
    }
}

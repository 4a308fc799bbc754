using UnityEngine;

/// <summary>
/// One planet of the level-select screen's planet row; each planet covers five levels.
/// </summary>
public class PlanetCell : MonoBehaviour
{
    public int m_id;

    public void InitPlanetCell(PlanetData _data)
    {
        if (_data == null)
        {
            return;
        }
        m_id = _data.m_id;
    }
}

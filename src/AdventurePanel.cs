/*
 * Initializes LevelDataManage, then clones m_LevelCell five times under the same parent with its
 * position and scale. Clone i shows level T_levelNb + i, so the default of 3 gives levels 3 to 7.
 */
using UnityEngine;

public class AdventurePanel : MonoBehaviour
{

    public GameObject m_LevelCell;

    public int T_levelNb= 3;

    void Start()
    {
        Debug.Log("init panel");
        InitLevelCell();
    }

    public void InitLevelCell()
    {
        // Must run before the clones call initLevel, which reads its level data from this manager.
        LevelDataManage.Instance.InitLevelDataManage();
        for (int i = 0; i < 5; i++)
        {
            GameObject temp_cell = Instantiate(m_LevelCell);
            temp_cell.transform.parent = m_LevelCell.transform.parent;
            temp_cell.transform.localScale = m_LevelCell.transform.localScale;
            temp_cell.transform.localPosition = m_LevelCell.transform.localPosition;
            temp_cell.SetActive(true);
            temp_cell.GetComponent<LevelCell>().initLevel(T_levelNb + i);
        }
    }


    void Update()
    {

    }
}

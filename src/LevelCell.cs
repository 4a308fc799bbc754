/*
 * Fills one level row from LevelDataManage with its number and name. For a state of 2 or more,
 * star i shows when the state is at least i + 2, so state 2 lights one star and 4 lights all
 * three. Lower states only log and leave the stars as they were.
 */
using UnityEngine;

using UnityEngine.UI;

public class LevelCell : MonoBehaviour {

    public Text m_LevelNb;
    public Text m_levelName;
    public GameObject[] m_stars = new GameObject[3];

    public void initLevel(int _id)
    {
        LevelData _level = LevelDataManage.Instance.GetLevelData((ushort)_id);
        m_LevelNb.text = _level.m_levelNb;
        m_levelName.text = _level.m_levelName;
        if (((ushort)_level.m_LevelState)>=2 )
        {
            for (int i = 0; i < m_stars.Length; i++)
            {

                if (((ushort)_level.m_LevelState) >= (i + 2))
                {
                    m_stars[i].SetActive(true);
                }
                else
                {
                    m_stars[i].SetActive(false);
                }
            }
        }
        else
        {
            Debug.Log(_level.m_levelName + "dont open");
        }
    }

    public void ClickLevelCell()
    {
        Debug.Log("Click the Cell");
    }

	void Start () {
	    
    }
	
	void Update () 
    {
        
    }
}

/*
 * Drives one cell of a scrolling level list, where a large cell (BigLevel) mirrors whichever small
 * cell drifts into its trigger. SetVaule loads a LevelCellData into the labels, the shared
 * Adventure4.m_nowIndex and the colour sprite, then SetSongInfo puts the stage name in the name
 * label. OnTriggerEnter copies a small cell's data and recentres both lists. CheckCrash on press
 * and CheckCrash2 on release open the song chooser only when both rays hit the CrashBox.
 */
using UnityEngine;

public enum LevelNumberColor
{
    LEVEL_BLUE = 1,
    LEVEL_Red = 2,
    LEVEL_YELLOW = 3

}

public class LevelCell2 : MonoBehaviour {
    /// <summary>
    /// Shared by all cells; while it is false, OnTriggerEnter ignores every entering collider.
    /// </summary>
    public static bool LevelCanChange = true;
    public UILabel m_LevelNb;
    public UILabel m_levelName;

    public LevelCellData m_nowData;

    public UISprite m_LevelSprite;

    public UILabel m_LevelNumberColour;
    public Adventure4 m_Adventure4;
    private int c;

    public bool BigLevel;

    public Camera m_UICamera;

    public GameObject m_ChoseSongPanel;
    public static string DEFAULT_GAME_SCENE = "No Song";
    public static bool once2=true;
    private bool Success;
    private bool once=true;


    public void ClickLevelCell()
    {
        return;

    }
	void Start () {
	
	}

    public void ClickLeveBig()
    {
        m_ChoseSongPanel.SetActive(true);
        // Passes the current index minus one, so m_nowIndex 3 gives 2.
        m_ChoseSongPanel.GetComponent<ChoseSongPanel>().InitChoseSongPanel((uint)(Adventure4.m_nowIndex-1));
    }

    void OnDisable()
    {

    }

    void OnEnable()
    {
        // Only the large cell refreshes its colour here; m_nowData stays null until SetVaule runs.
        if (!BigLevel)
        {
            return;
        }
       

        if (m_nowData!=null)
        {
            SetLevelNumberColour((LevelNumberColor)m_nowData.LabelColour);
        }
        
    }

    public void TestButton()
    {
    }


    /// <summary>
    /// First half of a press/release pair: records whether the press ray hit an object named
    /// CrashBox. A miss does not clear Success here, so CheckCrash2 must follow.
    /// </summary>
    public void CheckCrash()
    {
        if (!BigLevel)
        {
            Success = false;
            return;
        }

        Ray ray = m_UICamera.ScreenPointToRay(Input.mousePosition); //发射一条光线
        RaycastHit[] hits = Physics.RaycastAll(ray); //检测是否选中目标
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.name == "CrashBox")
            {
                Success = true;
            }
        }
    }

    /// <summary>
    /// Second half: opens the chooser only if this ray also hits CrashBox and CheckCrash set
    /// Success; otherwise Success is reset to false for the next press.
    /// </summary>
    public void CheckCrash2()
    {
        if (!BigLevel)
        {
            Success = false;
            return;
        }
        Ray ray = m_UICamera.ScreenPointToRay(Input.mousePosition); //发射一条光线
        RaycastHit[] hits = Physics.RaycastAll(ray); //检测是否选中目标
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.name == "CrashBox")
            {
                if (Success == true)
                {
                    ClickLeveBig();
                    return;
                }
            }
        }
        Success = false;
    }
	// Update is called once per frame
	void Update () {
        
    }


    /// <summary>
    /// Both labels set here are overwritten: m_LevelNb by SetLevelNumberColour with a coloured
    /// LevelNumber, and m_levelName by SetSongInfo with the stage name.
    /// </summary>
    public void SetVaule( LevelCellData _data )
    {
        m_nowData = _data;
        m_LevelNb.text = _data.LevelId.ToString();
        m_levelName.text = m_nowData.LevelNumber.ToString();
        Adventure4.m_nowIndex = m_nowData.LevelId;
        SetLevelNumberColour((LevelNumberColor)m_nowData.LabelColour);

        SetSongInfo();
    }


    public void SetSongInfo()
    {
        string trackpath = string.Empty;
        string _nextGameScene = DEFAULT_GAME_SCENE;
        uint stageId = ((uint)m_nowData.LevelId);
        // Sets the stage id on the shared StageBattleComponent before asking it for the name.
        FormulaBase.StageBattleComponent.Instance.SetStageId(stageId);
        m_levelName.text = FormulaBase.StageBattleComponent.Instance.GetStageName();
    }

    public static void SetTriggerEnterVaule(int _id)
    {
    }
    void OnTriggerEnter(Collider other)
    {
        if (LevelCanChange == false)
        {
            return;
        }
        // Reacts only on the large cell, only to active clones of the small cell, and only while
        // once is true.
        if (other.name == "LevelCellLeftDown(Clone)"&&other.gameObject.activeSelf && once && BigLevel)
        {
            GetComponent<UIPlaySound>().Play();
            LevelCell2 _LevelCell2 = other.gameObject.GetComponent<LevelCell2>();
            SetVaule( _LevelCell2.m_nowData);

            m_Adventure4.m_Down.GetComponent<UICenterOnChild>().CenterOn(other.gameObject.transform);

            // The upper list is indexed by LevelNumber minus one, so LevelNumber 1 centres element
            // 0.
            m_Adventure4.m_tableUp.GetComponent<UICenterOnChild>().CenterOn(m_Adventure4.m_UplistGameObject[other.gameObject.GetComponent<LevelCell2>().m_nowData.LevelNumber - 1].transform);

            Adventure4.m_nowIndex = m_nowData.LevelId;
            m_Adventure4.CheckIfMovePlanet();
        }
    }

    void OnTriggerExit(Collider other)
    {
    }

	
    public void SetLevelNumberColour( LevelNumberColor _type )
    {
        // Text uses NGUI colour tags [RRGGBBAA]...[-]. A value outside 1 to 3 leaves sprite and
        // text unchanged. Needs m_nowData set.
        switch (_type)
        {
            case LevelNumberColor.LEVEL_BLUE:
                if (BigLevel)
                {
                    m_LevelSprite.spriteName = "label_chapter1_large";
                }
                else
                {
                    m_LevelSprite.spriteName = "label_chapter1";
                }
                
                m_LevelNb.text = "[3C78B3FF]" + m_nowData.LevelNumber.ToString() + "[-]";
                break;
            case LevelNumberColor.LEVEL_Red:
                if (BigLevel)
                {
                    m_LevelSprite.spriteName = "label_chapter3_large";
                }
                else
                {
                    m_LevelSprite.spriteName = "label_chapter3";
                }
             m_LevelNb.text = "[6A5A24FF]" + m_nowData.LevelNumber.ToString() + "[-]";
                break;
            case LevelNumberColor.LEVEL_YELLOW:
                if (BigLevel)
                {
                    m_LevelSprite.spriteName = "label_chapter2_large";
                }
                else
                {
                    m_LevelSprite.spriteName = "label_chapter2";
                }
               
                m_LevelNb.text = "[CC9300FF]" + m_nowData.LevelNumber.ToString() + "[-]";
                break;

        }
    }
}

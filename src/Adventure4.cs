/*
 * Drives a level-select screen. It fills a static list of level entries and shows the current one
 * on a large card. It fills two NGUI tables with a small cell for every entry and builds a column
 * of planet cells, one per PlanetManage entry. Each planet stands for a block of five levels:
 * level n belongs to block (n - 1) / 5 + 1. Each frame the star layers shift with the flag's place
 * between the first and last planet, and two of them orbit the flag. When the planet view centers
 * outside the current level's block, the level tables jump to that block, with Move217 held false
 * until the centering ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Adventure4 : MonoBehaviour
{
    /// <summary>
    /// Current level, 1-based: the large card shows m_listLevelCellData[m_nowIndex - 1]. Being
    /// static, it is shared by every instance, and CheckifLevelMove reads it through the class
    /// name.
    /// </summary>
    public static int m_nowIndex;
    //滑动前记录位置
    public UITable m_tableUp;
    public GameObject m_UpScrollView;
    Vector3 UpBeginPos;

    public UITable m_Down;
    public GameObject m_DownScrollView;
    Vector3 DownBeginPos;
    public Vector3 m_tableDownScreen;
    public  GameObject m_ChoseSongPanel;//选关后用的面板
    public GameObject m_SmallLevel;
    public GameObject m_SmallLevelDown;
    public GameObject m_BigLevel;

    Vector3 TableUpBeginPos;
    Vector3 TableDownBeginPos;


    /// <summary>
    /// Cleared when CheckifLevelMove starts a block jump and set again by finish217 when the planet
    /// centering finishes. While it is false, CheckIfMovePlanet returns at once and
    /// CheckifLevelMove keeps re-centering the lower table on temp111.
    /// </summary>
    public static bool Move217 = true;
    /// <summary>
    /// Static, so it outlives the screen; each InitLevelCellData call empties it and then adds
    /// T_CellNumber entries.
    /// </summary>
    public static List<LevelCellData> m_listLevelCellData = new List<LevelCellData>();

    public Camera m_UIcamera2;
    public GameObject m_StarSky;
    public GameObject m_StandHight;
    public GameObject m_PanetPerfab;
    public UITable m_table;
    public UIScrollView m_planet;
    public UICenterOnChild m_CenterPlanet;

    public List<GameObject> m_UplistGameObject = new List<GameObject>();
    public List<GameObject> m_DownlistGameObject = new List<GameObject>();
    /// <summary>
    /// Number of level entries built. Start also passes T_CellNumber / 5 to PlanetManage, so 30
    /// gives 6; integer division drops any remainder, so 32 would also give 6.
    /// </summary>
    public int T_CellNumber = 30;
    /// <summary>
    /// Level shown first. It must lie between 1 and T_CellNumber, because SetLevelCell indexes the
    /// list with it minus one.
    /// </summary>
    public int T_beginNumber = 7;

    public static float NewMoveLevel = 2f;
    public static float QuickTime = 0.216f;
    public static float QuickMoveNumber = 3.4f;

    /// <summary>
    /// Index in m_DownlistGameObject of the first level of the block picked by the last planet
    /// centering; it is only read while Move217 is false.
    /// </summary>
    private int temp111 = 0;


    /// <summary>
    /// Four parallax layers. Entries 0 and 1 are moved directly. Entries 2 and 3 are moved through
    /// their grandparent while RoatStars turns their parent, so orbit and offset sit on different
    /// transforms and do not overwrite each other.
    /// </summary>
    public GameObject[] m_Stars = new GameObject[4];
    /// <summary>
    /// Resting local positions captured in Start (the grandparent's for entries 2 and 3). MoveStars
    /// always offsets from these rather than from the current position, so shifts never accumulate.
    /// </summary>
    private Vector3[] m_arrOldStarSkyPos = new Vector3[4];
    public Transform[] m_flagArr = new Transform[3];

    /// <summary>
    /// Parallax factors for m_Stars[0..3]: the share of the MoveStarSky offset each layer receives.
    /// </summary>
    public float tttt1 = 0.3f;
    public float tttt2 = 0.4f;
    public float tttt3 = 1f;
    public float tttt4 = 0.5f;
    int targetLevel = 0;

    /// <summary>
    /// Planet cells in creation order. Index i was built from PlanetManage data i + 1, so block b
    /// (1-based) sits at index b - 1.
    /// </summary>
    public List<GameObject> m_Object2 = new List<GameObject>();

    public bool ReSort = true;


    /// <summary>
    /// Shows entry _nowLevel on the large card and appends one cell per entry to each table; for
    /// example, 7 reads entry 6. Nothing is removed first, so a second call adds a second full set.
    /// </summary>
    public void SetLevelCell(int _nowLevel)
    {
        m_nowIndex = _nowLevel;
        m_BigLevel.GetComponent<LevelCell2>();
        m_BigLevel.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[m_nowIndex - 1]);
        for (int i = 0, j = m_listLevelCellData.Count; i < j; i++)
        {
            GameObject temp_levelCell = Instantiate(m_SmallLevel);
            temp_levelCell.transform.parent = m_tableUp.transform;
            // Assigning parent keeps the world transform, so the local scale is overwritten
            // afterwards to match the table's.
            temp_levelCell.transform.localScale = m_tableUp.transform.localScale;
            temp_levelCell.gameObject.SetActive(true);
            temp_levelCell.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[i]);
            m_UplistGameObject.Add(temp_levelCell);
        }
        // Reposition lays the new children out in the table grid, once after all of them are
        // added.
        m_tableUp.Reposition();
        for (int i = 0, j = m_listLevelCellData.Count; i < j; i++)
        {
            GameObject temp_levelCell = Instantiate(m_SmallLevelDown);
            temp_levelCell.transform.parent = m_Down.transform;
            temp_levelCell.transform.localScale = m_Down.transform.localScale;
            temp_levelCell.gameObject.SetActive(true);
            temp_levelCell.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[i]);
            m_DownlistGameObject.Add(temp_levelCell);
        }
        m_Down.Reposition();
    }

    public void InitLevelCellData()
    {
        m_listLevelCellData.Clear();
        for (int z = 0; z < T_CellNumber; z++)
        {
            LevelCellData _data = new LevelCellData();
            _data.LevelId = z + 1;
            _data.LevelNumber = z + 1;
            // The colour cycles over three values every five levels: levels 1-5 get 0, 6-10 get 1,
            // 11-15 get 2 and 16-20 get 0 again.
            _data.LabelColour = (z / 5) % 3;
            m_listLevelCellData.Add(_data);
        }
    }

    void Start()
    {
        Time.timeScale = 1f;
        m_arrOldStarSkyPos[0] = m_Stars[0].transform.localPosition;
        m_arrOldStarSkyPos[1] = m_Stars[1].transform.localPosition;
        m_arrOldStarSkyPos[2] = m_Stars[2].transform.parent.parent.localPosition;
        m_arrOldStarSkyPos[3] = m_Stars[3].transform.parent.parent.localPosition;
        // Order matters. InitLevelCellin fills the data that SetLevelCell reads, and
        // InitPlanetManage must run before InitPlanetInfo2 asks for the planet count and data.
        InitLevelCellin();
        PlanetManage.Inst.InitPlanetManage(T_CellNumber / 5);
        InitPlanetInfo2();
        // onCenter fires when the planet view picks a planet to center on; onFinished sets Move217
        // back to true once that centering motion ends.
        m_CenterPlanet.onCenter = CheckifLevelMove;
        m_CenterPlanet.onFinished = finish217;
    }

    public void finish217()
    {
        Move217 = true;
    }
    void Update()
    {
        MoveStarSky();
        RoatStars();
    }

    void InitLevelCellin()
    {
        InitLevelCellData();
        SetLevelCell(T_beginNumber);
    }


    public void SetNewLevelMove(float _vaule)
    {
    }

    public void SetQuickTime(float _vaule)
    {
    }

    public void SetQuickMoveNumber(float _vaule)
    {
    }

    //关卡3的内容

    private void InitPlanetInfo2()
    {
        for (int i = 0, j = PlanetManage.Inst.GetplanetNumber(); i < j; i++)
        {
            GameObject temp_Down = Object.Instantiate(m_PanetPerfab);
            temp_Down.name += i.ToString();
            temp_Down.transform.parent = m_table.transform;
            temp_Down.transform.localScale = m_PanetPerfab.transform.localScale;
            temp_Down.SetActive(true);
            temp_Down.GetComponent<PlanetCell>().InitPlanetCell(PlanetManage.Inst.GetPlanetData((ushort)(i + 1)));

            m_Object2.Add(temp_Down);
        }
        m_table.Reposition();

    }

    /// <summary>
    /// Turns the parents of stars 2 and 3 around the flag, about the z axis, at 5 and 2 degrees per
    /// second of frame time.
    /// </summary>
    public void RoatStars()
    {
        m_Stars[2].transform.parent.RotateAround(m_flagArr[1].transform.position, Vector3.forward, Time.deltaTime * 5f);
        m_Stars[3].transform.parent.RotateAround(m_flagArr[1].transform.position, Vector3.forward, Time.deltaTime * 2f);

    }

    /// <summary>
    /// Each layer goes to its baseline plus _temp times its factor. With _temp.y = 500 and the
    /// default factors, layer 0 moves 150, layer 1 200, layer 2 500 and layer 3 250.
    /// </summary>
    public void MoveStars(Vector3 _temp)
    {
        m_Stars[0].transform.localPosition = m_arrOldStarSkyPos[0] + _temp * tttt1;
        m_Stars[1].transform.localPosition = m_arrOldStarSkyPos[1] + _temp * tttt2;
        m_Stars[2].transform.parent.parent.localPosition = m_arrOldStarSkyPos[2] + _temp * tttt3;
        m_Stars[3].transform.parent.parent.localPosition = m_arrOldStarSkyPos[3] + _temp * tttt4;
    }

    /// <summary>
    /// Maps the flag's screen height between the first and last planet to a ratio and lifts the
    /// stars by that share of the spare height (star sky height minus stand height). Example: first
    /// planet at y 800, last at y 0 and flag at y 600 give (600 - 800) / (0 - 800) = 0.25; heights
    /// 2000 and 1000 then give an offset of 250.
    /// </summary>
    public void MoveStarSky()
    {
        Vector3 flagScreenPos = m_UIcamera2.WorldToScreenPoint(m_flagArr[1].transform.position);
        float YY1;
        float YY2;
        float ratio;
        float p5;

        float lerpValue;
        // Two planets are needed to define the range.
        if (m_Object2.Count < 2)
        {
            return;
        }
        YY1 = m_UIcamera2.WorldToScreenPoint(m_Object2[0].transform.position).y;
        // With the flag at or above the first planet the method returns, so the stars keep their
        // last position rather than being reset.
        if (flagScreenPos.y - YY1 >= 0)
        {
            return;
        }
        YY2 = m_UIcamera2.WorldToScreenPoint(m_Object2[m_Object2.Count - 1].transform.position).y;
        ratio = (flagScreenPos.y - YY1) / (YY2 - YY1);

        p5 = m_StarSky.GetComponent<UIWidget>().height - m_StandHight.GetComponent<UIWidget>().height;

        // Mathf.Lerp clamps ratio to 0-1, so the offset stays between zero and p5 even when the
        // flag is past the last planet.
        lerpValue = Mathf.Lerp(0f, 1f, ratio);

        MoveStars(new Vector3(0f, p5 * lerpValue, 0f));
    }

    /// <summary>
    /// onCenter handler. m_nowIndex 7 is in block 2, so centering on planet 4 sets temp111 to 15.
    /// The lower table then centers on level 16 and the upper table on index 14, level 15.
    /// m_nowIndex itself is not changed.
    /// </summary>
    public void CheckifLevelMove(GameObject _ob)
    {
        if (_ob.GetComponent<PlanetCell>().m_id != ((Adventure4.m_nowIndex - 1)/5 + 1))
        {
            Move217 = false;
            temp111 = (_ob.GetComponent<PlanetCell>().m_id - 1) * 5;
            m_Down.GetComponent<UICenterOnChild>().CenterOn(m_DownlistGameObject[(_ob.GetComponent<PlanetCell>().m_id - 1) * 5].gameObject.transform);
            // The first block has no preceding cell, so the upper table is left where it is.
            if ((_ob.GetComponent<PlanetCell>().m_id - 1) * 5 > 0)
            {
                m_tableUp.GetComponent<UICenterOnChild>().CenterOn(m_UplistGameObject[(_ob.GetComponent<PlanetCell>().m_id - 1) * 5 - 1].gameObject.transform);
            }
        }
        // Runs on every onCenter while Move217 is false, including later calls for the same block,
        // so the lower table is pulled back to temp111 until finish217 fires.
        if (!Move217)
        {
            m_Down.GetComponent<UICenterOnChild>().CenterOn(m_DownlistGameObject[temp111].gameObject.transform);
        }
    }

    /// <summary>
    /// Re-centers the planet view on the large card's block unless a block jump is under way or
    /// that block is already centered. For example, LevelId 12 is block 3, which is m_Object2[2].
    /// </summary>
    public void CheckIfMovePlanet()
    {
        if (!Move217)
        {
            return;
        }
        else
        {
            int active_adventure = m_BigLevel.GetComponent<LevelCell2>().m_nowData.LevelId;
            int active_level = m_CenterPlanet.centeredObject.GetComponent<PlanetCell>().m_id;
            if ((active_adventure - 1) / 5 + 1 == active_level)
            {
                return;
            }
            else
            {
                m_CenterPlanet.CenterOn(m_Object2[(active_adventure - 1) / 5].transform);
            }
        }
    }

    void PlanetDragFinish()
    {
        int active_level = m_CenterPlanet.centeredObject.GetComponent<PlanetCell>().m_id;
        if ((Adventure4.m_nowIndex - 1)/5 + 1 != active_level)
        {
        }
    }

    private void LevelMoveForPlanetFinish()
    {
        ReSort = true;
    }

    private void StepTowardTargetLevel()
    {
    }

    /// <summary>
    /// Stores the target level and clears ReSort, which LevelMoveForPlanetFinish sets back to true.
    /// </summary>
    public void MoveLevelForPlanet(int _id)
    {
        targetLevel = _id;
        ReSort = false;
    }

    public void LevelDragFinish()
    {
    }

    public void MovePlanetforLevel(int _id)
    {
    }
}

/*
 * Defines the level entry record and a level-select screen that splits the list around the current
 * level. The upper table holds the levels before it, the lower table the levels after it, and the
 * large card the current one. The tables and scroll views are offset by one m_StandSize1 height
 * per level. Changing m_nowIndex and running a correction method scrolls the lists by whole cells,
 * either at once or over 0.2 s through MoveLevel2, which Update drives while t_MoveTag is set.
 * MoveLevelForPlanet walks m_nowIndex toward a target one level per repeated invoke. The star-sky
 * parallax and planet column are built and driven as in Adventure4.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One level entry. InitLevelCellData sets LevelId and LevelNumber both to the 1-based position,
/// and LabelColour to a value 0-2 that changes every five levels.
/// </summary>
public class LevelCellData
{
    public int LevelNumber;
    public int LevelId;
    public int LabelColour;
}

public class AdventurePanel3 : MonoBehaviour
{
    /// <summary>
    /// Current level, 1-based, static and separate from Adventure4.m_nowIndex. ReBuildView,
    /// CorrectionTablePos and every scroll target derive their positions from it.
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
    public GameObject m_ChoseSongPanel;//选关后用的面板
    public GameObject m_SmallLevel;
    public GameObject m_BigLevel;

    /// <summary>
    /// Its height is the per-level step used for every table and scroll view offset.
    /// </summary>
    public UIWidget m_StandSize1;
    Vector3 TableUpBeginPos;
    Vector3 TableDownBeginPos;


    public Camera UICamera;


    /// <summary>
    /// Shared static list. InitLevelCellData empties it before refilling, so each screen setup
    /// replaces the entries rather than extending them.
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
    public int T_CellNumber = 30;
    public int T_beginNumber = 7;
    /// <summary>
    /// Length in seconds of the MoveLevel2 glide.
    /// </summary>
    float time = 0.2f;

    public GameObject[] m_Stars = new GameObject[4];
    /// <summary>
    /// Baselines that MoveStars offsets from. Nothing in this class writes them, so they keep their
    /// serialized values.
    /// </summary>
    public Vector3[] m_arrOldStarSkyPos = new Vector3[4];
    public Transform[] m_flagArr = new Transform[3];

    public float tttt1 = 0.3f;
    public float tttt2 = 0.4f;
    public float tttt3 = 1f;
    public float tttt4 = 0.5f;
    int targetLevel = 0;

    public List<GameObject> m_Object2 = new List<GameObject>();

    /// <summary>
    /// Builds the cells as Adventure4 does, except that both tables clone m_SmallLevel. The final
    /// layout is left to ReBuildView, which hides the cells that do not belong in each list and
    /// then repositions.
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
            temp_levelCell.transform.localScale = m_tableUp.transform.localScale;
            temp_levelCell.gameObject.SetActive(true);
            temp_levelCell.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[i]);
            m_UplistGameObject.Add(temp_levelCell);
        }
        for (int i = 0, j = m_listLevelCellData.Count; i < j; i++)
        {
            GameObject temp_levelCell = Instantiate(m_SmallLevel);
            temp_levelCell.transform.parent = m_Down.transform;
            temp_levelCell.transform.localScale = m_Down.transform.localScale;
            temp_levelCell.gameObject.SetActive(true);
            temp_levelCell.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[i]);
            m_DownlistGameObject.Add(temp_levelCell);
        }
        ReBuildView();
    }


    void InitLevelCellin()
    {
        // The start positions must be read before SetLevelCell, because ReBuildView ends in
        // CorrectionTablePos, which moves the tables relative to these values. Read afterwards,
        // they would already hold one offset, and the next correction would add it again.
        TableUpBeginPos = m_tableUp.transform.localPosition;
        TableDownBeginPos = m_Down.transform.localPosition;
        DownBeginPos = m_DownScrollView.transform.localPosition;
        UpBeginPos = m_UpScrollView.transform.localPosition;
        // Every drag release on the upper list glides both lists back to the slot for m_nowIndex.
        m_UpScrollView.transform.GetComponent<UIScrollView>().onDragFinished += DragCorrectionMoveTablePos;


        InitLevelCellData();
        SetLevelCell(T_beginNumber);
    }

    /// <summary>
    /// Splits the cells around m_nowIndex: upper indices below m_nowIndex - 1 are shown, lower
    /// indices above it are shown, and the current level's own cell is hidden in both. For
    /// m_nowIndex 7, the upper list shows levels 1-6 and the lower shows 8-30.
    /// </summary>
    public void ReBuildView()
    {
        for (int i = 0, j = m_listLevelCellData.Count; i < j; i++)
        {
            if (i < m_nowIndex - 1)
            {
                m_UplistGameObject[i].SetActive(true);
            }
            else if (i >= m_nowIndex - 1)
            {
                m_UplistGameObject[i].SetActive(false);
            }
        }
        m_tableUp.Reposition();

        for (int i = 0, j = m_listLevelCellData.Count; i < j; i++)
        {
            if (i <= m_nowIndex - 1)
            {
                m_DownlistGameObject[i].SetActive(false);
            }
            else if (i > m_nowIndex - 1)
            {
                m_DownlistGameObject[i].SetActive(true);
            }
        }
        m_Down.Reposition();
        CorrectionTablePos();//校正关卡内容位置
    }

    /// <summary>
    /// Offsets the tables from their start positions by whole cell heights. With a height of 100
    /// and m_nowIndex 7, the lower table moves up 700 and the upper table 600.
    /// </summary>
    public void CorrectionTablePos()
    {
        m_Down.transform.localPosition
                = TableDownBeginPos + new Vector3(0, m_nowIndex * m_StandSize1.height, 0);

        m_tableUp.transform.localPosition
          = TableUpBeginPos + new Vector3(0, (m_nowIndex - 1) * m_StandSize1.height, 0);
    }

    float An1BeginTime;
    float AniEndTime;
    bool m_bCorrectionPosAnimation;
    Vector3 m_differDownVec;
    Vector3 m_oldDownVec;

    Vector3 m_differUpVec;
    Vector3 m_oldUpVec;


    /// <summary>
    /// Runs from Update while m_bCorrectionPosAnimation is set. For the first 0.1 s the blend is
    /// the elapsed time times 10, so 0.05 s lands halfway between the stored positions, with half
    /// the final clip offset. After that it places both views exactly at the m_nowIndex slot and
    /// re-checks the planet.
    /// </summary>
    private void CorrectionPosAnimation()
    {
        AniEndTime = RealTime.time;
        float temptime = AniEndTime - An1BeginTime;
        if (temptime < 0.1f)
        {
            m_DownScrollView.transform.localPosition = Vector3.Lerp(m_oldDownVec, m_differDownVec, temptime * 10);
            m_UpScrollView.transform.localPosition = Vector3.Lerp(m_oldUpVec, m_differUpVec, temptime * 10);
            m_DownScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -m_StandSize1.height * (m_nowIndex - 1)*temptime * 10);
            m_UpScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -m_StandSize1.height * (m_nowIndex - 1) *temptime * 10);
        }
        else
        {
            m_DownScrollView.transform.localPosition = DownBeginPos + new Vector3(0f, m_StandSize1.height * (m_nowIndex - 1), 0f);
            m_DownScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -m_StandSize1.height * (m_nowIndex - 1)); 
            m_UpScrollView.transform.localPosition = UpBeginPos + new Vector3(0f, m_StandSize1.height * (m_nowIndex - 1), 0f);
            m_UpScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -m_StandSize1.height * (m_nowIndex - 1)); 
            CheckIfMovePlanet();
        }
    }

    // 直接移动scrollview,但末尾可能会产生异常滑动效果
    public void CorrectionMoveTablePos()
    {
        // The planet is checked first; then both views jump straight to the slot that the gliding
        // paths also target.
        CheckIfMovePlanet();
        // The slot is (m_nowIndex - 1) cells; with 100-high cells, level 7 gives 600.
        float height = m_StandSize1.height * (m_nowIndex - 1);
        m_DownScrollView.transform.localPosition = DownBeginPos + new Vector3(0, height, 0);
        // Moving the panel up while shifting its NGUI clip offset down by the same amount keeps
        // the clipped area in place on screen, so only the content scrolls.
        m_DownScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -height);
        m_UpScrollView.transform.localPosition = UpBeginPos + new Vector3(0, height, 0);
        m_UpScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -height);

    }

    /// <summary>
    /// Blends from the positions captured by DragCorrectionMoveTablePos toward the targets, with
    /// elapsed / time as the blend. Lerp clamps that to 1, so the frame that clears t_MoveTag still
    /// lands exactly on target; 0.1 s into a 0.2 s glide puts each view halfway.
    /// </summary>
    public void MoveLevel2()
    {
        float temptime = RealTime.time;
        if (temptime - t_begintime > time)
        {
            t_MoveTag = false;
        }
        Vector3 _temp = Vector3.Lerp(Vector3.zero, TargetDownScroll - NowDownScroll, (temptime - t_begintime) * 1f / time);
        Vector2 _temp2 = Vector2.Lerp(Vector3.zero, TargetDownOffset - NowDownOffset, (temptime - t_begintime) * 1f / time);
        Vector3 _temp3 = Vector3.Lerp(Vector3.zero, TargetUpScroll - NowUpScroll, (temptime - t_begintime) * 1f / time);
        Vector2 _temp4 = Vector2.Lerp(Vector3.zero, TargetUpOffset - NowUpOffset, (temptime - t_begintime) * 1f / time);


        m_DownScrollView.transform.localPosition = NowDownScroll + _temp;
        m_DownScrollView.GetComponent<UIPanel>().clipOffset = NowDownOffset + _temp2;
        m_UpScrollView.transform.localPosition = NowUpScroll + _temp3;
        m_UpScrollView.GetComponent<UIPanel>().clipOffset = NowUpOffset + _temp4;

    }

    Vector3 TargetDownScroll;
    Vector3 NowDownScroll;
    Vector2 TargetDownOffset;
    Vector2 NowDownOffset;
    Vector3 TargetUpScroll;
    Vector3 NowUpScroll;
    Vector2 TargetUpOffset;
    Vector2 NowUpOffset;
    float t_begintime = 0f;
    bool t_MoveTag = false;
    /// <summary>
    /// Captures both views' current positions and clip offsets, computes the slot for m_nowIndex
    /// and starts a glide of length time. MoveLevel2 is called once right away, so the first step
    /// is applied in this call rather than on the next Update.
    /// </summary>
    public void DragCorrectionMoveTablePos()
    {
        float height = m_StandSize1.height * (m_nowIndex - 1);
        NowDownScroll = m_DownScrollView.transform.localPosition;
        TargetDownScroll = DownBeginPos + new Vector3(0, height, 0);
        NowDownOffset = m_DownScrollView.GetComponent<UIPanel>().clipOffset;
        TargetDownOffset = new Vector2(0, -height);

        NowUpScroll = m_UpScrollView.transform.localPosition;
        TargetUpScroll = UpBeginPos + new Vector3(0, height, 0);
        NowUpOffset = m_UpScrollView.GetComponent<UIPanel>().clipOffset;
        TargetUpOffset = new Vector2(0, -height);

        t_begintime = RealTime.time;
        t_MoveTag = true;
        MoveLevel2();
    }

    /// <summary>
    /// Shows and hides cells for a move to level _id without changing m_nowIndex, which the caller
    /// updates afterwards. It must run while m_nowIndex still holds the old level, because the
    /// direction comes from it; equal values do nothing.
    /// </summary>
    public void MoveLevelCell(int _id)
    {
        // Forward, e.g. 7 to 8: upper indices 0-7 (levels 1-8) are shown and the rest hidden, and
        // lower indices 6 down to 0 (levels 1-7) are hidden. Only the upper table is repositioned.
        if (m_nowIndex < _id)
        {
            for (int i = 0, j = m_UplistGameObject.Count; i < j; i++)
            {
                if (i <= _id - 1)
                {
                    m_UplistGameObject[i].SetActive(true);
                }
                if (i > _id - 1)
                {
                    m_UplistGameObject[i].SetActive(false);
                }
            }
            for (int i = _id - 2; i >= 0; --i)
            {
                m_DownlistGameObject[i].SetActive(false);
            }
            m_tableUp.Reposition();
        }
        else if (m_nowIndex > _id)
        {
            for (int i = 0, j = m_DownlistGameObject.Count; i < j; i++)
            {
                if (i >= _id - 1)
                {
                    m_DownlistGameObject[i].SetActive(true);
                }
                if (i < _id - 1)
                {
                    m_DownlistGameObject[i].SetActive(false);
                }
            }
            for (int i = _id; i < m_DownlistGameObject.Count; ++i)
            {
                m_UplistGameObject[i].SetActive(false);
            }
            m_Down.Reposition();
        }

    }

    public void MoveLevelCell2(int _id)
    {
    }

    //关卡2的内容

    public void RoatStars()
    {
        m_Stars[2].transform.parent.RotateAround(m_flagArr[1].transform.position, Vector3.forward, Time.deltaTime * 5f);
        m_Stars[3].transform.parent.RotateAround(m_flagArr[1].transform.position, Vector3.forward, Time.deltaTime * 2f);

    }

    public void MoveStars(Vector3 _temp)
    {
        m_Stars[0].transform.localPosition = m_arrOldStarSkyPos[0] + _temp * tttt1;
        m_Stars[1].transform.localPosition = m_arrOldStarSkyPos[1] + _temp * tttt2;
        m_Stars[2].transform.parent.parent.localPosition = m_arrOldStarSkyPos[2] + _temp * tttt3;
        m_Stars[3].transform.parent.parent.localPosition = m_arrOldStarSkyPos[3] + _temp * tttt4;
    }

    /// <summary>
    /// Same mapping as in Adventure4: the flag's screen height between the first and last planet
    /// gives a ratio, which Lerp clamps before it scales the spare sky height.
    /// </summary>
    public void MoveStarSky()
    {
        Vector3 flagScreenPos = m_UIcamera2.WorldToScreenPoint(m_flagArr[1].transform.position);
        float YY1;
        float YY2;
        float ratio;
        float p5;

        float lerpValue;
        if (m_Object2.Count < 2)
        {
            return;
        }
        YY1 = m_UIcamera2.WorldToScreenPoint(m_Object2[0].transform.position).y;
        if (flagScreenPos.y - YY1 >= 0)
        {
            return;
        }
        YY2 = m_UIcamera2.WorldToScreenPoint(m_Object2[m_Object2.Count - 1].transform.position).y;
        ratio = (flagScreenPos.y - YY1) / (YY2 - YY1);

        p5 = m_StarSky.GetComponent<UIWidget>().height - m_StandHight.GetComponent<UIWidget>().height;

        lerpValue = Mathf.Lerp(0f, 1f, ratio);

        MoveStars(new Vector3(0f,  p5* lerpValue , 0f));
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

    void PlanetDragFinish()
    {
        int active_level = m_CenterPlanet.centeredObject.GetComponent<PlanetCell>().m_id;
        if ((m_nowIndex - 1)/5 + 1 != active_level)
        {
        }
    }
    public bool ReSort = true;
    private void LevelMoveForPlanetFinish()
    {
        ReSort = true;
    }
    /// <summary>
    /// Called repeatedly: each call moves one level toward targetLevel and stops itself when the
    /// target is reached, so the lists step one card every 0.05 s.
    /// </summary>
    private void StepTowardTargetLevel()
    {
        // MoveLevelCell runs before the index changes because it compares against the old
        // m_nowIndex; the glide and the large card then use the new value.
        if (targetLevel > m_nowIndex)
        {
            MoveLevelCell(m_nowIndex + 1);
            m_nowIndex++;

            DragCorrectionMoveTablePos();
            m_BigLevel.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[m_nowIndex - 1]);
        }
        else if (targetLevel < m_nowIndex)
        {
            MoveLevelCell(m_nowIndex - 1);
            m_nowIndex--;
            DragCorrectionMoveTablePos();

            m_BigLevel.GetComponent<LevelCell2>().SetVaule(m_listLevelCellData[m_nowIndex - 1]);
        }
        else
        {
            // Reached once m_nowIndex equals targetLevel. CancelInvoke matches by method name, so
            // this string must stay identical to the one given to InvokeRepeating.
            this.CancelInvoke("StepTowardTargetLevel");
            ReSort = true;
            return;
        }
    }

    public void MoveLevelForPlanet(int _id)
    {
        // _id is a 1-based level number; ReSort stays false until the stepping reaches it.
        targetLevel = _id;
        ReSort = false;

        // The first step runs after 0.01 s, then one step every 0.05 s until StepTowardTargetLevel cancels
        // it.
        this.InvokeRepeating("StepTowardTargetLevel", 0.01f, 0.05f);
    }

    public void LevelDragFinish()
    {
    }

    /// <summary>
    /// Unlike Adventure4, there is no Move217 guard: the planet view is re-centered whenever the
    /// large card's block, (LevelId - 1) / 5 + 1, differs from the centered planet. Level 12, for
    /// example, is block 3 at m_Object2[2].
    /// </summary>
    public void CheckIfMovePlanet()
    {
        int active_adventure = m_BigLevel.GetComponent<LevelCell2>().m_nowData.LevelId;

        int active_level = m_CenterPlanet.centeredObject.GetComponent<PlanetCell>().m_id;

        if ((active_adventure - 1) / 5 + 1 == active_level)
        {
            return;
        }
        m_CenterPlanet.CenterOn(m_Object2[(active_adventure - 1) / 5].transform);
    }

    public void MovePlanetforLevel(int _id)
    {
    }

    /// <summary>
    /// Disabling this screen also hides the song panel if it is showing.
    /// </summary>
    void OnDisable()
    {
        if (m_ChoseSongPanel.activeSelf)
        {
            m_ChoseSongPanel.SetActive(false);
        }
    }

    void OnEnable()
    {
    }

    public void InitLevelCellData()
    {
        m_listLevelCellData.Clear();
        for (int z = 0; z < T_CellNumber; z++)
        {
            LevelCellData _data = new LevelCellData();
            _data.LevelId = z + 1;
            _data.LevelNumber = z + 1;
            _data.LabelColour = (z / 5) % 3;
            m_listLevelCellData.Add(_data);
        }
    }

    void Start()
    {
        // InitLevelCellin runs before any planet cell exists, so nothing it calls may read
        // m_Object2. The planet manager is initialized with 25 before the planet cells are built
        // from it.
        InitLevelCellin();
        PlanetManage.Inst.InitPlanetManage(25);
        InitPlanetInfo2();
        m_planet.onStoppedMoving += PlanetDragFinish;
    }
    /// <summary>
    /// Both glides advance here each frame while their flags are set; they measure elapsed time
    /// with RealTime.time rather than frame time.
    /// </summary>
    void Update()
    {
        MoveStarSky();
        RoatStars();
        if (m_bCorrectionPosAnimation)
        {
            CorrectionPosAnimation();
        }
        if (t_MoveTag)
        {
            MoveLevel2();
        }
    }
}

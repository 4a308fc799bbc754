/*
 * Drives the song-selection screen's controls: a difficulty toggle, a start-game button, a
 * back-to-home button and a slide-in chapter list. Awake finds the child widgets by fixed paths
 * and binds click handlers by method name. Start builds eight chapter items and subscribes to
 * download completion, which OnDestroy undoes. The parent passes in the selected song through
 * SetStartGameBtn, and download events may later enable the start button for that same song.
 * Starting a game either goes straight to JFStartGameBtn or passes through JFPanelUI, which is
 * handed JFStartGameBtn as its callback on every enable.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 选歌界面按钮操作类
/// </summary>
public class InterfaceButtons : MonoBehaviour 
{
    /// <summary>
    /// 章节item
    /// </summary>
    public GameObject chapterParfab;
    /// <summary>
    /// 难度按钮
    /// </summary>
    private UIButton diffChoseBtn;
    /// <summary>
    /// 难度按钮说明
    /// </summary>
    private UILabel diffChoseLabel;
    /// <summary>
    /// 开始游戏按钮
    /// </summary>
    private UIButton startGameBtn;
    /// <summary>
    /// 开始游戏按钮遮罩
    /// </summary>
    private GameObject maskSprite;
    /// <summary>
    /// 返回首界面按钮
    /// </summary>
    private UIButton chapterReturnBtn;
    /// <summary>
    /// 选章节按钮
    /// </summary>
    private UIButton choseChapterBtn;
    /// <summary>
    /// 章节父物体
    /// </summary>
    private Transform chapterParent;
    /// <summary>
    /// 章节显示与否动画
    /// </summary>
    private TweenPosition chapterBgPos;
    /// <summary>
    /// 副歌模式任务icon
    /// </summary>
    private GameObject taskIcon;

    /// <summary>
    /// 章节列表是否显示
    /// </summary>
    private bool isShow;
    /// <summary>
    /// 是否是简单难度
    /// </summary>
    private bool isEasy;
    /// <summary>
    /// 当前模式类型
    /// </summary>
    private SoundModeType myModeType;
    /// <summary>
    /// 当前章节
    /// </summary>
    private int myChapter;
    /// <summary>
    /// 难度类型
    /// </summary>
    private DifficultyType myDifficulty;
    /// <summary>
    /// 我选择的歌
    /// </summary>
    private SongUserInfo songUser;

    /// <summary>
    /// 获取相关组件，添加相关委托
    /// </summary>
    void Awake() 
    {
        // Paths are relative to this object; a renamed or moved child makes Find return null, and
        // the chained GetComponent then throws.
        diffChoseBtn = transform.Find("DifficultyChoseBg/DiffChoseBtn").GetComponent<UIButton>();
        diffChoseLabel = transform.Find("DifficultyChoseBg/DiffChoseBtn/DiffChoseLabel").GetComponent<UILabel>();
        startGameBtn = transform.Find("StartGameBtn").GetComponent<UIButton>();
        maskSprite = transform.Find("StartGameBtn/MaskSprite").gameObject;
        chapterReturnBtn = transform.Find("ChapterReturnBtn").GetComponent<UIButton>();
        choseChapterBtn = transform.Find("ChoseChapterBtn").GetComponent<UIButton>();
        chapterParent = transform.Find("ChapterList/ChapterListBg/ChapterScrollView/ChapterGrid");
        chapterBgPos = transform.Find("ChapterList/ChapterListBg").GetComponent<TweenPosition>();
        taskIcon = transform.Find("TaskIcon").gameObject;

        // EventDelegate binds by method name string, so renaming a handler breaks its binding
        // without a compile error.
        EventDelegate diffChoseBtnClick = new EventDelegate(this, "OnDiffChoseBtnClick");
        diffChoseBtn.onClick.Add(diffChoseBtnClick);

        EventDelegate startGameBtnClick = new EventDelegate(this, "OnStartGameBtnClick");
        startGameBtn.onClick.Add(startGameBtnClick);

        EventDelegate chapterReturnBtnClick = new EventDelegate(this, "OnChapterReturnBtnClick");
        chapterReturnBtn.onClick.Add(chapterReturnBtnClick);

        EventDelegate choseChapterBtnClick = new EventDelegate(this, "OnChoseChapterBtnClick");
        choseChapterBtn.onClick.Add(choseChapterBtnClick);
    }

    /// <summary>
    /// 物体激活时
    /// </summary>
    public void OnEnable()
    {
        // Reassigned on every enable so that the panel's start callback always points at this
        // instance's JFStartGameBtn.
        JFPanelUI.Instance.jfGameDel = new JFPanelUI.JFDelegate(JFStartGameBtn);
    }

    void Start() 
    {
        ChapterBtnInit();
        // The static event holds a reference to this component; the matching removal in OnDestroy
        // stops callbacks into a destroyed object.
        DownloadPopup.SoundDownloadOk += ChangeStartGameBtn;
    }
    
    /// <summary>
    /// 脚本挂载物删除时
    /// </summary>
    private void OnDestroy()
    {
        DownloadPopup.SoundDownloadOk -= ChangeStartGameBtn;
    }

    /// <summary>
    /// 检测是否点击了章节选择界面来关闭它，还控制着副歌模式的任务Icon
    /// </summary>
    void Update() 
    {
        // While the chapter list is open, a click that hits a collider not tagged "Chapter" within
        // 200 units closes it. A click that hits a Chapter item keeps it open and skips the
        // task-icon check for that frame, and a click that hits nothing also leaves it open.
        if (isShow && Input.GetMouseButtonDown(0))
        {
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 200f))
            {
                if (hit.collider.tag == "Chapter")
                {
                    return;
                }
                else
                {
                    chapterBgPos.PlayReverse();
                    isShow = false;
                }
            }
        }
        // Re-evaluated every frame: the task icon shows only when mCurMissionStateAll is false and
        // mCurMissionState is true.
        if (MissionManager.mCurMissionStateAll)
        {
            taskIcon.SetActive(false);
        }
        else
        {
            if (MissionManager.mCurMissionState)
            {
                taskIcon.SetActive(true);
            }
            else
            {
                taskIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 章节面板初始化
    /// </summary>
    private void ChapterBtnInit()
    {
        int count = ConfigPool.Instance.GetCount("FreemodeEasy_Base");
        // The number of enabled chapters is count divided by 8, rounded up. For example, 20
        // entries give 2 full chapters plus a remainder, so 3 chapters are clickable and 5 are
        // shown disabled.
        int enableChaptersNum = count / 8;//能点击的章节
        if (count % 8 != 0) enableChaptersNum++;

        // Exactly eight chapter items are always created; with more than 64 entries every item is
        // simply enabled.
        for (int i = 0; i < 8; i++) 
        {
            GameObject cpGo = Instantiate(chapterParfab);
            chapterParent.GetComponent<UIGrid>().AddChild(cpGo.transform);
            cpGo.transform.parent = chapterParent;
            // Assigning transform.parent keeps the world scale, so the prefab's local scale is
            // reapplied afterwards.
            cpGo.transform.localScale = chapterParfab.transform.localScale;
            if (i < enableChaptersNum) 
            {
                cpGo.GetComponent<ChapterItem>().SetInit(SoundModeType.Freemode_Base, i + 1, true);
            }
            else
            {
                cpGo.GetComponent<ChapterItem>().SetInit(SoundModeType.Freemode_Base, i + 1, false);
            }
        }

        // The toggle's knob position and caption follow the difficulty SongManager already holds.
        if (SongManager.difficultyType == DifficultyType.Easy)
        {
            diffChoseBtn.gameObject.transform.localPosition = new Vector3(8, -1, 0);
            diffChoseLabel.text = "简单";
        }
        else
        {
            diffChoseBtn.gameObject.transform.localPosition = new Vector3(68, -1, 0);
            diffChoseLabel.text = "困难";
        }
    }

    /// <summary>
    /// 难度选择按钮点击回调方法
    /// </summary>
    void OnDiffChoseBtnClick() 
    {
        // Sends the opposite of the current difficulty to the parent's ChapterSongSelect, together
        // with the current mode and chapter; the knob and caption are updated here.
        if (SongManager.difficultyType == DifficultyType.Easy)
        {
            diffChoseBtn.gameObject.transform.localPosition = new Vector3(70, -1, 0);
            diffChoseLabel.text = "困难";
            transform.parent.GetComponent<ChapterSongSelect>().DifficultyChose(SongManager.modeType, DifficultyType.Hard, SongManager.ModeChapterId);
        }
        else
        {
            diffChoseBtn.gameObject.transform.localPosition = new Vector3(8, -1, 0);
            diffChoseLabel.text = "简单";
            transform.parent.GetComponent<ChapterSongSelect>().DifficultyChose(SongManager.modeType, DifficultyType.Easy, SongManager.ModeChapterId);
        }
    }

    /// <summary>
    /// 启动游戏按钮点击回调方法
    /// </summary>
    void OnStartGameBtnClick()
    {
        // The ad panel is considered only when the channel enables it and IsShowJF succeeds;
        // otherwise the game starts directly and the panel is hidden.
        if (ChannelManager.Instance.IsEnableBlackApk() && IsShowJF())
        {
            JFPanelUI.Instance.ShowJF();
            JFPanelUI.Instance.type = JFType.ordinary;
        }
        else
        {
            JFStartGameBtn();
            JFPanelUI.Instance.HideJF();
        }
    }

    /// <summary>
    /// 显示激活广告
    /// </summary>
    /// <returns></returns>
    private bool IsShowJF()
    {
        // payPoint2 acts as a percentage threshold against r, which runs from 0 to 99. A count of
        // 30 returns true for r from 0 to 30, which is 31 chances in 100. A count of 99 or more
        // always returns true, and a negative count never does.
        int count = ChannelManager.Instance.currentChannelInfo.payPoint2;

        int r = Random.Range(0, 100);
        if (count >= r)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 返回首页按钮回调方法
    /// </summary>
    void OnChapterReturnBtnClick() 
    {
        // Swaps back to the main interface, clears SongManager.isGoto and hides JumpScenes.MaskBg,
        // which SongSelectItem turns on for hard difficulty.
        UIManagers.Instance.CloseUI(UIType.ChapterSongSelectUI);
        UIManagers.Instance.OpenUI(UIType.ManiInterfaceUI);
        SongManager.isGoto = false;
        MissionNoticePanel.Instance.ActiveMissionNoticePanelObj();
        JumpScenes.MaskBg.SetActive(false);
    }

    /// <summary>
    /// 切换章节列表显示
    /// </summary>
    void OnChoseChapterBtnClick() 
    {
        // isShow mirrors the tween direction, so Update and this button agree on whether the list
        // is open.
        if (isShow)
        {
            chapterBgPos.PlayReverse();
            isShow = false;
        }
        else 
        {
            chapterBgPos.PlayForward();
            isShow = true;
        }
    }

    /// <summary>
    /// 启动游戏激活广告
    /// </summary>
    void JFStartGameBtn()
    {
        Debug.LogError("JFStartGameBtn ");
        // isGoto is set only when StartGame reports success.
        if (SongManager.Instance.StartGame(0,  SongManager.levelId, -1, FormulaBase.StageMode.Free))
        {
            SongManager.isGoto = true;
        }
    }

    /// <summary>
    /// 供父物体设置启动按钮状态
    /// </summary>
    /// <param name="_songUser">当前选择的歌曲</param>
    /// <param name="id">当前选择的歌曲上次点击下载时的索引</param>
    /// <param name="num">服务器当前下载索引</param>
    /// <param name="_isDown">当前选择的歌曲是否下载</param>
    public void SetStartGameBtn(SongUserInfo _songUser, int id, int num, bool _isDown) 
    {
        songUser = _songUser;
        // The button is enabled only when id is below num and the song is downloaded. For example,
        // id 3 with num 5 enables it, while id 5 with num 5 keeps the mask on.
        if (id < num && _isDown)
        {
            maskSprite.SetActive(false);
            startGameBtn.isEnabled = true;
        }
        else 
        {
            maskSprite.SetActive(true);
            startGameBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// 下载歌曲时回调方法
    /// </summary>
    /// <param name="id">下载歌曲的id</param>
    /// <param name="_isLock">是否解锁</param>
    /// <param name="_isDown">是否下载完毕</param>
    private void ChangeStartGameBtn(int id, bool _isLock, bool _isDown) 
    {
        // Events that arrive before SetStartGameBtn has chosen a song, or that concern other
        // songs, are ignored. This path only ever enables the button, never disables it.
        if (songUser == null) return;
        if (songUser.soundId == id && _isLock && _isDown)
        {
            maskSprite.SetActive(false);
            startGameBtn.isEnabled = true;
        }
    }
}

/*
 * Drives a scroll list of eight song slots for one chapter, plus the detail panel for whichever
 * slot is centred. Start creates the slots and routes the grid's UICenterOnChild callback to
 * OnCenter. RecordInit writes mode, difficulty and chapter into SongManager, fills the slots and
 * recentres on SongManager.chapterSongId. Each centring runs SetShowItemInfo, which shows the
 * slot's records, sends start-button data to the parent ChapterSongSelect and writes the slot's
 * pos and level back into SongManager. chapterSongId is therefore both what CenterOn reads and
 * what centring updates. The arrow buttons step the centre by one slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 选择歌曲的信息
/// </summary>
public class ChoiceSongInfo : MonoBehaviour
{
    //预设体
    public GameObject itemParfab;
    //父物体
    private Transform itemParent;
    //详情比例缩放
    private TweenScale scShowScale;
    //个人记录
    private UILabel iHighScore;
    //全服记录
    private UILabel fullServiceHideScore;
    //最高记录玩家姓名
    private UILabel fullServiceHideName;
    //本周最高记录
    private UILabel weekHighScores;
    //膜拜按钮
    private UIButton worshipBtn;
    //左右箭头
    private UIButton ssLBtn, ssRBtn, jfBtn;

    //列表
    public static List<SongSelectItem> myItemList;
    //当前章节里的歌曲数量
    private int chapterSongCount = 0;
    //记录当前选中、原先选中
    private GameObject nowChoseed, oldChoseed;

    void Awake()
    {
        itemParent = transform.Find("SongSelectScrollView/SongSelectGrid");
        scShowScale = transform.Find("SongConditionBg/SongConditionShow").GetComponent<TweenScale>();

        iHighScore = transform.Find("SongConditionBg/SongConditionShow/IHighScoresLabel").GetComponent<UILabel>();
        fullServiceHideScore = transform.Find("SongConditionBg/SongConditionShow/FullServiceHideScores").GetComponent<UILabel>();
        fullServiceHideName = transform.Find("SongConditionBg/SongConditionShow/FullServiceHideName").GetComponent<UILabel>();
        weekHighScores = transform.Find("SongConditionBg/SongConditionShow/WeekHighScores").GetComponent<UILabel>();

        ssLBtn = transform.Find("SongSelectBtn/SongSelectLBtn").GetComponent<UIButton>();
        ssRBtn = transform.Find("SongSelectBtn/SongSelectRBtn").GetComponent<UIButton>();

        // Both arrow handlers are bound by name string and rely on nowChoseed having been set by
        // at least one OnCenter call.
        EventDelegate ed = new EventDelegate(this, "OnSongSelectLBtnClick");
        ssLBtn.onClick.Add(ed);
        ed = new EventDelegate(this, "OnSongSelectRBtnClick");
        ssRBtn.onClick.Add(ed);

        //排行榜按钮
        jfBtn = transform.Find("JFButton").GetComponent<UIButton>();
        ed = new EventDelegate(this, "OnJFBtnClick");
        jfBtn.onClick.Add(ed);
    }

    private void Start()
    {
        // The callback is attached before ItemInit starts centring, so the first centring already
        // reaches OnCenter.
        itemParent.GetComponent<UICenterOnChild>().onCenter = OnCenter;
        ItemInit();
    }

    /// <summary>
    /// 给整章记录列表赋值，选择是否显示内容
    /// </summary>
    private void ItemInit()
    {
        myItemList = new List<SongSelectItem>();

        // Eight slots matches the eight-songs-per-chapter arithmetic in RecordInit and the 0–7
        // cases in OnCenter.
        for (int i = 0; i < 8; i++)
        {
            GameObject item = GameObject.Instantiate(itemParfab);
            itemParent.GetComponent<UIGrid>().AddChild(item.transform);
            item.transform.parent = itemParent;
            // Reparenting through transform.parent keeps the world scale, so the prefab's local
            // scale is copied back.
            item.transform.localScale = itemParfab.transform.localScale;

            if (item.GetComponent<SongSelectItem>() != null)
            {
                myItemList.Add(item.GetComponent<SongSelectItem>());
            }
        }

        // RecordInit can also start this coroutine, so centring may run twice at startup.
        StartCoroutine(CenterOn());
    }

    /// <summary>
    /// 判断记录选择中点回调
    /// </summary>
    private void OnCenter(GameObject obj)
    {
        // oldChoseed is updated even when the same object is centred again; in that case both
        // fields end up pointing to it.
        oldChoseed = nowChoseed;

        if (nowChoseed == obj)
        {
            return;
        }

        nowChoseed = obj;

        // Only slots carrying a SongSelectItem update the detail panel and the isCenter flags.
        if (obj.GetComponent<SongSelectItem>() != null)
        {
            SetShowItemInfo(obj);

            if (oldChoseed != null)
            {
                oldChoseed.GetComponent<SongSelectItem>().isCenter = false;
            }
            nowChoseed.GetComponent<SongSelectItem>().isCenter = true;
        }

        // chapterSongId was just set from the centred slot's pos, unless SetShowItemInfo returned
        // early because the slot has no songUser. In that case the arrows follow the previous id.
        // Ids outside 0–7 leave both arrows unchanged.
        switch (SongManager.chapterSongId)
        {
            case 0:
                //第一
                ssLBtn.isEnabled = false;
                ssRBtn.isEnabled = true;
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:       //第二至七
                ssLBtn.isEnabled = true;
                ssRBtn.isEnabled = true;
                break;
            case 7:      //第八
                ssLBtn.isEnabled = true;
                ssRBtn.isEnabled = false;
                break;
        }
    }

    /// <summary>
    /// 难度选择 ～ 记录当前的模式、难度数据
    /// </summary>
    public void RecordInit(SoundModeType _modeType, DifficultyType _diffType, int _chapter)
    {
        // These static SongManager values are what later screens and SongManager.LevelInfo read.
        SongManager.modeType = _modeType;
        SongManager.difficultyType = _diffType;
        SongManager.ModeChapterId = _chapter;

        SongManager.Instance.LevelInfo(_modeType, _diffType);

        // Each chapter covers eight entries of TemporaryUseDit. For example, with 13 songs,
        // chapter 2 gets 13 − 8 = 5 open slots, and chapter 1 gets 13, clamped to 8. If the list
        // is shorter than the chapter's start, the count is negative and every slot is initialised
        // closed.
        chapterSongCount = SongManager.Instance.TemporaryUseDit.Count - (_chapter - 1) * 8;
        if (chapterSongCount > 8)
        {
            chapterSongCount = 8;
        }

        // Slots from index chapterSongCount to 7 are initialised with false.
        for (int i = 0; i < myItemList.Count; i++)
        {
            if (i < chapterSongCount)
            {
                myItemList[i].SongSelectItemInit(_modeType, _chapter, i, true);
            }
            else
            {
                myItemList[i].SongSelectItemInit(_modeType, _chapter, i, false);
            }
        }

        // This requires ItemInit to have already filled myItemList, and chapterSongId to be a
        // valid index from 0 to 7.
        SetShowItemInfo(myItemList[SongManager.chapterSongId].gameObject);

        StartCoroutine(CenterOn());

        // An unset key reads as 0, so help appears on the first entry only, after which the flag
        // is stored as 1.
        int firstIn = PlayerPrefs.GetInt("OneCS");
        if (firstIn == 0)
        {
            HelpPanel.Instance.ShowHelpInfo(11, 505f, 100f);
            PlayerPrefs.SetInt("OneCS", 1);
        }
    }

    /// <summary>
    /// 居中
    /// </summary>
    /// <returns></returns>
    private IEnumerator CenterOn()
    {
        //强制等待到那一帧结束
        yield return new WaitForEndOfFrame();

        // This falls back to a path lookup when itemParent has not been assigned yet.
        UICenterOnChild tempCenter;

        if (itemParent != null)
        {
            tempCenter = itemParent.GetComponent<UICenterOnChild>();
        }
        else
        {
            tempCenter = transform.Find("SongSelectScrollView/SongSelectGrid").GetComponent<UICenterOnChild>();
        }

        // Once UICenterOnChild centres this slot, it reports the slot to OnCenter, which refreshes
        // the panel and the arrows.
        tempCenter.CenterOn(myItemList[SongManager.chapterSongId].transform);
    }

    /// <summary>
    /// 设置展示的歌曲详情
    /// </summary>
    private void SetShowItemInfo(GameObject go)
    {
        SongSelectItem temp = go.GetComponent<SongSelectItem>();
        // A slot without songUser changes nothing: the panel, the start button and the SongManager
        // ids all keep their old values.
        if (temp.songUser == null)
        {
            return;
        }

        // A zero duration makes PlayReverse snap the panel to its start scale at once;
        // SetSongCondition then grows it over 0.5 s only for open slots.
        scShowScale.duration = 0;
        scShowScale.PlayReverse();

        StartCoroutine(SetSongCondition(go.GetComponent<SongSelectItem>()));

        bool tempBool = false;
        if (temp.song != null)
            tempBool = temp.song.isDownLoad;

        // This depends on the direct parent transform carrying ChapterSongSelect.
        gameObject.transform.parent.GetComponent<ChapterSongSelect>().SetStartGameButton(temp.songUser, temp.pos, chapterSongCount, tempBool);

        // These writes are what OnCenter's arrow switch and CenterOn read next.
        SongManager.chapterSongId = temp.pos;
        SongManager.levelId = temp.myLevelId;
    }

    /// <summary>
    /// 设置歌曲详情中显示的记录
    /// </summary>
    /// <param name="_ssItem"></param>
    /// <returns></returns>
    private IEnumerator SetSongCondition(SongSelectItem _ssItem)
    {
        // The end-of-frame wait lets the instant reverse apply before the forward tween starts.
        if (_ssItem != null)
        {
            //强制等待到那一帧结束
            yield return new WaitForEndOfFrame();

            if (_ssItem.isOpen)
            {
                scShowScale.duration = 0.5f;
                scShowScale.PlayForward();
            }

            // Labels are written three frames later, after the scale tween has begun.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if (_ssItem.songUser != null)
            {
                iHighScore.text = _ssItem.songUser.userRecord.ToString();
                weekHighScores.text = SongManager.Instance.GetWeekHighScoreById(_ssItem.songUser.id).ToString();
                fullServiceHideScore.text = _ssItem.songUser.highScores.ToString();
                fullServiceHideName.text = _ssItem.songUser.highName;
            }
            else
            {
                iHighScore.text = "0";
                weekHighScores.text = "0";
                fullServiceHideScore.text = "0";
                fullServiceHideName.text = "?";
            }
        }
        else
        {
            Debug.LogError("错误！！！");
        }
    }

    /// <summary>
    /// 左边窗口按钮的功能
    /// </summary>
    private void OnSongSelectLBtnClick()
    {
        // pos is cast to uint; slot 0 has no left neighbour. Centring the neighbour triggers
        // OnCenter, which updates the selection and the arrows.
        uint i = (uint)nowChoseed.GetComponent<SongSelectItem>().pos;

        if (i == 0)
        {
            return;
        }
        itemParent.GetComponent<UICenterOnChild>().CenterOn(myItemList[(int)i - 1].transform);
    }

    /// <summary>
    /// 右边窗口按钮的功能
    /// </summary>
    private void OnSongSelectRBtnClick()
    {
        uint i = (uint)nowChoseed.GetComponent<SongSelectItem>().pos;

        // This stops at the last list index, 7, then centres the next slot.
        if (i == (myItemList.Count - 1))
        {
            return;
        }
        itemParent.GetComponent<UICenterOnChild>().CenterOn(myItemList[(int)i + 1].transform);
    }

    /// <summary>
    /// 点击JF按钮执行的事件
    /// </summary>
    private void OnJFBtnClick()
    {
        // The panel opens only when the channel allows it and the random roll passes; otherwise it
        // is hidden. type is set after ShowJF is called.
        if (ChannelManager.Instance.IsEnableBlackApk() && IsShowJF())
        {
            JFPanelUI.Instance.ShowJF();
            JFPanelUI.Instance.type = JFType.Free;
        }
        else
        {
            JFPanelUI.Instance.HideJF();
        }
    }

    private bool IsShowJF()
    {
        int payPoint2 = ChannelManager.Instance.currentChannelInfo.payPoint2;
        // With integer bounds, the result runs from 0 to 99. A payPoint2 of 40 succeeds 41 times
        // in 100; 99 or more always succeeds, and a negative value never does.
        int randomValue = UnityEngine.Random.Range(0, 100);

        if (payPoint2 >= randomValue)
        {
            return true;
        }
        else
            return false;
    }
}

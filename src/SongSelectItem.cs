/*
 * Renders one song card in the chapter's song carousel and handles its unlock and download
 * buttons. Awake caches the child widgets, binds the lock and download clicks and gathers the
 * difficulty-star sprites. SongSelectItemInit, called by the parent, finds this card's song by
 * chapter and 1-based position. It fills in the background, unlock conditions, stars, difficulty
 * and BPM, then sets the button state. Update resizes and masks the card each frame from isCenter,
 * which the parent sets. The button state is refreshed both by init and by
 * DownloadPopup.SoundDownloadOk, which is subscribed in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 选歌界面歌曲Item
/// </summary> 
public class SongSelectItem : MonoBehaviour 
{
    /// <summary>
    /// 存储三个难度星的集合
    /// </summary>
    private List<UISprite> myDiffSprites = new List<UISprite>();
    /// <summary>
    /// 未点击时遮罩
    /// </summary>
    private GameObject maskSprite;
    /// <summary>
    /// 章节数
    /// </summary>
    private UISprite chapterNum;
    /// <summary>
    /// 位置数
    /// </summary>
    private UISprite posNum;
    /// <summary>
    /// 难度
    /// </summary>
    private UISprite diffShow;
    /// <summary>
    /// 难度显示
    /// </summary>
    private UISprite diffSprite;
    /// <summary>
    /// 难度物体（选中）
    /// </summary>
    private GameObject diffAndBPM;
    /// <summary>
    /// 难度星父物体
    /// </summary>
    private Transform diffGrade;
    /// <summary>
    /// BPM
    /// </summary>
    private UILabel bpmValue;
    /// <summary>
    /// 选歌界面Item
    /// </summary>
    private GameObject songSelectBg;
    /// <summary>
    /// 解锁条件1
    /// </summary>
    private UISprite condition1;
    /// <summary>
    /// 解锁条件2
    /// </summary>
    private UISprite condition2;
    /// <summary>
    /// 解锁条件3
    /// </summary>
    private UISprite condition3;
    /// <summary>
    /// 条件1值
    /// </summary>
    private UILabel value1;
    /// <summary>
    /// 条件2值
    /// </summary>
    private UILabel value2;
    /// <summary>
    /// 条件3值
    /// </summary>
    private UILabel value3;
    /// <summary>
    /// 未选中时
    /// </summary>
    private GameObject unlockSongSelectItem;
    /// <summary>
    /// 新手教程
    /// </summary>
    private GameObject newTutorial;
    /// <summary>
    /// 锁与下载歌曲按钮父物体
    /// </summary>
    private GameObject lockAndDownload;
    /// <summary>
    /// 锁歌曲按钮
    /// </summary>
    private GameObject lockingBtn;
    /// <summary>
    /// 下载歌曲按钮
    /// </summary>
    private GameObject downloadBtn;
    /// <summary>
    /// 锁歌曲花费星星数
    /// </summary>
    private UILabel lockStarNum;
    /// <summary>
    /// 当前章节
    /// </summary>
    private int myChapter;
    /// <summary>
    /// 歌曲id
    /// </summary>
    private int soundId;
    /// <summary>
    /// 歌曲是否解锁
    /// </summary>
    private bool isLock;
    /// <summary>
    /// 歌曲是否下载
    /// </summary>
    private bool isDownload;
    /// <summary>
    /// 偏移
    /// </summary>
    private Vector3 offect;
    /// <summary>
    /// 是否位于中心
    /// </summary>
    [HideInInspector]
    public bool isCenter;


    /// <summary>
    /// 在章节中的位置索引
    /// </summary>
    [HideInInspector]
    public int pos;
    /// <summary>
    /// 与服务器相连接的唯一ID
    /// </summary>
    [HideInInspector]
    public int myLevelId;
    /// <summary>
    /// 所选的歌曲User信息
    /// </summary>
    [HideInInspector]
    public SongUserInfo songUser;
    /// <summary>
    /// 所选的歌信息
    /// </summary>
    [HideInInspector]
    public SongInfo song;
    /// <summary>
    /// 该item是否解锁
    /// </summary>
    [HideInInspector]
    public bool isOpen;

    /// <summary>
    /// 添加相关组件，添加相应委托
    /// </summary>
    void Awake() 
    {
        // All paths are fixed child names; a missing child makes the chained GetComponent or
        // gameObject access throw.
        maskSprite = transform.Find("MaskSprite").gameObject;
        chapterNum = transform.Find("ChapterBg/ChapterNum").GetComponent<UISprite>();
        posNum = transform.Find("ChapterBg/PosNum").GetComponent<UISprite>();
        diffShow = transform.Find("DifficultyShow").GetComponent<UISprite>();
        diffSprite = transform.Find("DifficultyShow/DifficultySprite").GetComponent<UISprite>();
        diffAndBPM = transform.Find("DifficultyAndBPM").gameObject;
        diffGrade = transform.Find("DifficultyAndBPM/DifficultyGrade");
        bpmValue = transform.Find("DifficultyAndBPM/BPMValue").GetComponent<UILabel>();
        songSelectBg = transform.Find("SongSelectBg").gameObject;
        condition1 = transform.Find("SongSelectBg/SongConditionBg/Condition1").GetComponent<UISprite>();
        condition2 = transform.Find("SongSelectBg/SongConditionBg/Condition2").GetComponent<UISprite>();
        condition3 = transform.Find("SongSelectBg/SongConditionBg/Condition3").GetComponent<UISprite>();
        value1 = transform.Find("SongSelectBg/SongConditionBg/Value1").GetComponent<UILabel>();
        value2 = transform.Find("SongSelectBg/SongConditionBg/Value2").GetComponent<UILabel>();
        value3 = transform.Find("SongSelectBg/SongConditionBg/Value3").GetComponent<UILabel>();
        unlockSongSelectItem = transform.Find("UnlockSongSelectItem").gameObject;
        newTutorial = transform.Find("NewTutorial/XinShouJiaoCheng").gameObject;
        lockAndDownload = transform.Find("SongSelectBg/LockAndDownload").gameObject;
        lockingBtn = transform.Find("SongSelectBg/LockAndDownload/LockBtn").gameObject;
        downloadBtn = transform.Find("SongSelectBg/LockAndDownload/DownloadBtn").gameObject;
        lockStarNum = transform.Find("SongSelectBg/LockAndDownload/LockBtn/StarNum").GetComponent<UILabel>();

        // Handlers are bound by method name string, so renaming one breaks its binding without a
        // compile error.
        EventDelegate lockBtnClick = new EventDelegate(this, "OnLockBtnClick");
        lockingBtn.GetComponent<UIButton>().onClick.Add(lockBtnClick);

        EventDelegate _downloadBtnClick = new EventDelegate(this, "OnDownloadBtnClick");
        downloadBtn.GetComponent<UIButton>().onClick.Add(_downloadBtnClick);

        // Only children that carry a UISprite are kept, in hierarchy order; that order decides
        // which stars light first for a given difficulty.
        foreach (Transform trans in diffGrade)
        {
            if (trans.GetComponent<UISprite>() != null)
            {
                myDiffSprites.Add(trans.GetComponent<UISprite>());
            }
        }
    }
    /// <summary>
    /// 开始时
    /// </summary>
    void Start() 
    {
        // Every card subscribes to the same static event; the removal in OnDestroy stops destroyed
        // cards from receiving download callbacks.
        DownloadPopup.SoundDownloadOk += LockAndDownloadIcon;
    }
    
    /// <summary>
    /// item被删除回调方法
    /// </summary>
    void OnDestroy()
    {
        DownloadPopup.SoundDownloadOk -= LockAndDownloadIcon;
    }

    /// <summary>
    /// 判断该物体是否位于中心，进而对其设置
    /// </summary>
    void Update() 
    {
        // The centered card is drawn at full scale at y 0 without the mask. Other cards shrink to
        // 0.55 and drop to y -30 under the mask. Each card keeps its x position, so the carousel
        // spacing is preserved.
        if (isCenter)
        {
            transform.localScale = Vector3.one;
            transform.localPosition = new Vector3(transform.localPosition.x, 0, 0);
            maskSprite.SetActive(false);
        }
        else 
        {
            transform.localScale = new Vector3(0.55f, 0.55f, 1);
            transform.localPosition = new Vector3(transform.localPosition.x, -30, 0);
            maskSprite.SetActive(true);
        }
        // The tutorial hint appears only on the first card of chapter 1 in Easy mode, and only
        // while that card is centered.
        if (pos == 0 && isCenter && SongManager.difficultyType == DifficultyType.Easy && myChapter == 1)
        {
            newTutorial.SetActive(true);
        }
        else 
        {
            newTutorial.SetActive(false);
        }
    }

    /// <summary>
    /// 供父物体进行初始化，进行解锁任务的显示
    /// </summary>
    /// <param name="_modeType">模式类型</param>
    /// <param name="_chapter">章节</param>
    /// <param name="_pos">位置</param>
    /// <param name="_isOpen">是否解锁</param>
    public void SongSelectItemInit(SoundModeType _modeType, int _chapter, int _pos , bool _isOpen) 
    {
        isOpen = _isOpen;
        myChapter = _chapter;
        pos = _pos;
        // pos is 0-based while the sprite and data lookups are 1-based; ReturnString yields null
        // for anything outside 1 to 9.
        posNum.spriteName = ReturnString(_pos + 1);
        
        // Runs for both open and closed cards, so the chapter sprite and the mask follow the
        // current difficulty either way.
        UpdateChapterShow(_chapter, SongManager.difficultyType);
        // Closed cards show only the unlock placeholder; their song fields are not filled.
        if (!isOpen)
        {
            diffAndBPM.SetActive(false);
            songSelectBg.SetActive(false);
            unlockSongSelectItem.SetActive(true);
        }
        else 
        {
            unlockSongSelectItem.SetActive(false);
            diffAndBPM.SetActive(true);
            songSelectBg.SetActive(true);
            // Matches records whose section equals the chapter and whose num equals pos + 1. If
            // several records match, each one overwrites the previous; if none match, the card
            // keeps whatever it held before.
            foreach (SongUserInfo ui in SongManager.Instance.TemporaryUseDit.Values)
            {
                if (myChapter == ui.section && _pos + 1 == ui.num)
                {
                    songUser = ui;
                    soundId = ui.soundId;
 
                    myLevelId = ui.id;
                    string soundName = ui.imgID;
                    // The background texture is loaded from Resources using the record's imgID; a
                    // missing asset leaves mainTexture null.
                    songSelectBg.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>("myNewAtlas/BackImage/" + soundName);

                    int c1 = songUser.condition1;
                    int v1 = songUser.value1;
                    int c2 = songUser.condition2;
                    int v2 = songUser.value2;
                    string valueChange = v2.ToString();
                    // For condition type 1 the value is shown as a grade, with 1 to 6 mapping to
                    // C, B, A, S, SS and SSS. For example, v2 = 4 reads "S". Any other value, or
                    // any other condition type, stays as its number.
                    if (c2 == 1)
                    {
                        switch (v2)
                        {
                            case 1:
                                valueChange = "C";
                                break;
                            case 2:
                                valueChange = "B";
                                break;
                            case 3:
                                valueChange = "A";
                                break;
                            case 4:
                                valueChange = "S";
                                break;
                            case 5:
                                valueChange = "SS";
                                break;
                            case 6:
                                valueChange = "SSS";
                                break;
                        }
                    }
                    int c3 = songUser.condition3;
                    int v3 = songUser.value3;
                    string value3Change = v3.ToString();
                    // Applies the same grade mapping to the third condition.
                    if (c3 == 1)
                    {
                        switch (v3)
                        {
                            case 1:
                                value3Change = "C";
                                break;
                            case 2:
                                value3Change = "B";
                                break;
                            case 3:
                                value3Change = "A";
                                break;
                            case 4:
                                value3Change = "S";
                                break;
                            case 5:
                                value3Change = "SS";
                                break;
                            case 6:
                                value3Change = "SSS";
                                break;
                        }
                    }

                    // Each condition's text template comes from the Condition_Base config row
                    // keyed by the condition id as a string. The "$1" placeholder in the template
                    // is replaced by the prepared value.
                    string nameValue1 = ConfigPool.Instance.GetConfigByName("Condition_Base")[c1.ToString()]["Text"].ToString();
                    nameValue1 = nameValue1.Replace("$1", v1.ToString());
                    string nameValue2 = ConfigPool.Instance.GetConfigByName("Condition_Base")[c2.ToString()]["Text"].ToString();
                    nameValue2 = nameValue2.Replace("$1", valueChange);
                    string nameValue3 = ConfigPool.Instance.GetConfigByName("Condition_Base")[c3.ToString()]["Text"].ToString();
                    nameValue3 = nameValue3.Replace("$1", value3Change);
                    value1.text = nameValue1;
                    value2.text = nameValue2;
                    value3.text = nameValue3;

                    // Each condition sprite shows one of two sprite names depending on whether
                    // that condition's star has already been earned.
                    bool lv1 = songUser.levelStar1;
                    if (lv1)
                    {
                        condition1.spriteName = "liangxing";
                    }
                    else 
                    {
                        condition1.spriteName = "anxing";
                    }
                    bool lv2 = songUser.levelStar2;
                    if (lv2)
                    {
                        condition2.spriteName = "liangxing";
                    }
                    else
                    {
                        condition2.spriteName = "anxing";
                    }
                    bool lv3 = songUser.levelStar3;
                    if (lv3)
                    {
                        condition3.spriteName = "liangxing";
                    }
                    else
                    {
                        condition3.spriteName = "anxing";
                    }
                    // The first hard star sprites get the difficulty sprite and the rest are
                    // cleared. For example, hard = 2 with three stars lights indices 0 and 1 and
                    // blanks index 2.
                    int num = ui.hard;
                    for (int i = 0; i < num; i++)
                    {
                        myDiffSprites[i].spriteName = "nandu";
                    }
                    for (int i = num; i < myDiffSprites.Count; i++)
                    {
                        myDiffSprites[i].spriteName = null;
                    }

                    bpmValue.text = ui.bpm.ToString();

                    // The matching SongInfo supplies the lock and download flags and the star
                    // price. The button state is then set through the same method the download
                    // event uses.
                    foreach (SongInfo x in SongManager.Instance.songInfoDict.Values)
                    {
                        if (soundId == x.soundId)
                        {
                            song = x;
                            isLock = x.isLock;
                            isDownload = x.isDownLoad;
                            lockStarNum.text = "×" + song.stars;
                            LockAndDownloadIcon(soundId, isLock, isDownload);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 显示章节背景展示
    /// </summary>
    /// <param name="id">章节</param>
    /// <param name="_diffType">难度类型</param>
    void UpdateChapterShow(int id, DifficultyType _diffType) 
    {
        // Easy shows one sprite pair and turns JumpScenes.MaskBg off. Hard swaps the two sprite
        // names and turns the mask on; InterfaceButtons hides the same shared object when
        // returning home.
        if (_diffType == DifficultyType.Easy)
        {
            diffSprite.spriteName = "kunnan";
            diffShow.spriteName = "jiandan";
            JumpScenes.MaskBg.SetActive(false);
        }
        else 
        {
            diffSprite.spriteName = "jiandan";
            diffShow.spriteName = "kunnan";
            JumpScenes.MaskBg.SetActive(true);
        }
        chapterNum.spriteName = ReturnString(id);
    }

    /// <summary>
    /// 转变字符串
    /// </summary>
    /// <param name="num">转变数</param>
    /// <returns></returns>
    string ReturnString(int num) 
    {
        // Maps 1 to 9 onto nine sprite names; any other number returns null, which leaves the
        // sprite empty.
        string str = null;
        switch (num) 
        {
            case 1:
                str = "yi";
                break;
            case 2:
                str = "er";
                break;
            case 3:
                str = "san";
                break;
            case 4:
                str = "si";
                break;
            case 5:
                str = "wu";
                break;
            case 6:
                str = "liu";
                break;
            case 7:
                str = "qi";
                break;
            case 8:
                str = "ba";
                break;
            case 9:
                str = "jiu";
                break;
        }
        return str;
    }

    /// <summary>
    /// 更换关于下载锁图标
    /// </summary>
    /// <param name="id">下载的歌曲id</param>
    /// <param name="_isLock">是否上锁</param>
    /// <param name="_isDownload">是否下载完毕</param>
    public void LockAndDownloadIcon(int id, bool _isLock, bool _isDownload) 
    {
        // Events for other songs are ignored, since every card listens to the same static event.
        if (id == soundId)
        {
            // A true _isLock is treated as unlocked: the lock button hides and the download button
            // shows, until _isDownload is true and the whole group hides. A false _isLock shows
            // only the lock button.
            if (_isLock)
            {
                lockingBtn.SetActive(false);
                if (_isDownload)
                {
                    downloadBtn.SetActive(false);
                    lockAndDownload.SetActive(false);
                }
                else
                {
                    lockAndDownload.SetActive(true);
                    downloadBtn.SetActive(true);
                }
            }
            else 
            {
                lockAndDownload.SetActive(true);
                lockingBtn.SetActive(true);
                downloadBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 锁按钮点击回调方法
    /// </summary>
    void OnLockBtnClick() 
    {
        // Does nothing until SongSelectItemInit has found a song.
        if (song != null)
        {
            int starNum = song.stars;
            // The user name is copied onto the song before the price check, so it is set even when
            // the unlock does not go ahead.
            song.userName = LoginManager.Instance.userInfo.userName;
            // Unlocks when the price is within the user's stars, for example a price of 10 with 12
            // stars; with 8 stars the download popup opens instead. Unlocking clears the download
            // and award flags, saves the song to the cloud, swaps the buttons and reports progress
            // of 1 on mission "2034".
            if (starNum <= LoginManager.Instance.userInfo.star)
            {
                isLock = true;
                song.isLock = true;
                song.isDownLoad = false;
                song.isAward=false;
                SongManager.Instance.UpdateSongInfoCloud(song, null);
                lockingBtn.SetActive(false);
                downloadBtn.SetActive(true);
                MissionManager.Instance.MissionCheck("2034", 1);
            }
            else
            {
                OnDownloadBtnClick();
            }
        }
    }

    /// <summary>
    /// 下载按钮回调方法
    /// </summary>
    void OnDownloadBtnClick()
    {
        // The popup is opened for this card's chapter rather than for a single song.
        UIManagers.Instance.OpenUI_DownloadSoundPopup(myChapter);
    }
}

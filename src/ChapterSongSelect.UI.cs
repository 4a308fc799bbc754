/*
 * Controls the chapter song-selection screen and forwards its calls to two child components. Awake
 * stores itself in the static Instance, finds the help button and the ChoiceSongInfo and
 * InterfaceButtons children by path, and wires the help click. DifficultyChose passes mode,
 * difficulty and chapter to ChoiceSongInfo, and SetStartGameButton passes the centred record on to
 * InterfaceButtons. ChoiceSongInfo calls SetStartGameButton back through its parent transform.
 */
using UnityEngine;

public class ChapterSongSelect : UIBaseMono {

    public static ChapterSongSelect Instance
    {
        get;
        private set;
    }

    private UIButton helpBtn;                   //帮助按钮
    private ChoiceSongInfo choiceSongInfo;      //选择歌曲的信息
    private InterfaceButtons interfaceButtons;  //界面的按钮

    protected override UIType GetUIType()
    {
        return UIType.ChapterSongSelectUI;
    }
	
    void Awake()
    {
        // Each Awake overwrites Instance, so whichever instance awoke last is the one other code
        // reaches.
        Instance = this;

        helpBtn = transform.Find("HelpSV/SpriteBtn").GetComponent<UIButton>();
        choiceSongInfo = transform.Find("ChoiceSongInfo").GetComponent<ChoiceSongInfo>();
        interfaceButtons = transform.Find("InterfaceButtons").GetComponent<InterfaceButtons>();

        // The handler is bound by its method name as a string, so renaming OnHelpBtnClick silently
        // breaks the click.
        EventDelegate ed = new EventDelegate(this, "OnHelpBtnClick");
        helpBtn.onClick.Add(ed);
    }

    /// <summary>
    /// 难度选择 ～ 记录当前的模式、难度数据
    /// </summary>
    public void DifficultyChose(SoundModeType _modeType, DifficultyType _diffType, int _chapter)
    {
        Debug.Log("...........当前进入的模式、难度、章节、位置→："+_modeType+"..."+_diffType+"..."+_chapter+"..."+SongManager.chapterSongId);
        choiceSongInfo.RecordInit(_modeType, _diffType, _chapter);
    }

    /// <summary>
    /// 设置开始按钮
    /// </summary>
    public void SetStartGameButton(SongUserInfo _songUser, int id, int num, bool _isDown)
    {
        Debug.Log("................当前唱片的信息→编号、总共、是否开启→："+ id+"..."+num+"..."+_isDown);
        interfaceButtons.SetStartGameBtn(_songUser, id, num, _isDown);
    }

    /// <summary>
    /// 帮助按钮点击回调
    /// </summary>
    private void OnHelpBtnClick()
    {
        // These are the same arguments ChoiceSongInfo.RecordInit uses when it shows help
        // automatically on first entry.
        HelpPanel.Instance.ShowHelpInfo(11, 505f, 100f);
    }
}

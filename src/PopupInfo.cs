/*
 * Shows a config-driven tip popup and routes its two buttons. PopupInfoShow takes a Tips_Base row
 * id and three strings, fills the title and text with $1..$3 replaced, and keeps the id plus the
 * first value as an integer amount. Goto then opens a purchase popup or spends diamonds based on
 * that id. Cancel only closes, and leaves the battle scene when the popup is shown there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupInfo : MonoBehaviour {

	public static PopupInfo Instance {
        get;
        private set;
    }

    #region variable

    private UILabel popupName;
    private UILabel popupDes;
    private UIButton cancelBtn;
    private UIButton gotoBtn;

    //弹出窗口效果
    private TweenPosition popupTwe;

    private GameObject buyPhysicalPopup;
    private GameObject buyMasonryPopup;

    private int popupId;

    /// <summary>
    /// 要购买的数量
    /// </summary>
    private int num;

    /// <summary>
    /// 标记当前歌曲实列
    /// </summary>
    [HideInInspector]//在编辑器中隐藏这个变量
    public DownloadSoundInfoItem downInfoItem;

    #endregion

    #region Unity function

    void Awake () {
        // Instance points at the last popup to run Awake, and callers reach it through this.
        Instance = this;

        popupName = this.transform.Find ("Popup/PopupName").GetComponent<UILabel> ();
        popupDes = this.transform.Find ("Popup/PopupDes").GetComponent<UILabel> ();
        cancelBtn = this.transform.Find ("Popup/PopupCancelBtn").GetComponent<UIButton> ();
        gotoBtn = this.transform.Find ("Popup/PopupGotoBtn").GetComponent<UIButton> ();

        EventDelegate ed = new EventDelegate (this, "OnCancelBtnClick");
        cancelBtn.onClick.Add (ed);

        EventDelegate ed2 = new EventDelegate (this, "OnGotoBtnClick");
        gotoBtn.onClick.Add (ed2);

        popupTwe = this.gameObject.GetComponent<TweenPosition>();
	}

    void Start ()
    {
        // Opening in the battle scene pauses game time by setting timeScale to 0.
        if(SceneManager.GetActiveScene().name == "GameScene")
            Time.timeScale = 0;
	}


    #endregion

    #region API

    /// <summary>
    /// 显示提示弹窗
    /// </summary>
    /// <param name="_id"></param>
    public void PopupInfoShow(int _id, string value1, string value2, string value3)
    {
        this.gameObject.SetActive(true);
        this.popupId = _id;
        // value1 must be integer text, since int.Parse throws otherwise; it is the diamond cost
        // used for id 4.
        num = int.Parse(value1);
        //初始化动画
        popupTwe.ResetToBeginning();
        // Because ResetToBeginning runs just before, this replays the slide-in from its start even
        // if a close tween was mid-way.
        popupTwe.PlayForward();

        popupName.text = ConfigPool.Instance.GetConfigValue("Tips_Base", this.popupId.ToString(), "Title").ToString(); ;

        string word1 = value1;
        string word2 = value2;
        string word3 = value3;
        string text = ConfigPool.Instance.GetConfigValue("Tips_Base", this.popupId.ToString(), "Text").ToString();
        text = text.Replace("$1", word1);
        text = text.Replace("$2", word2);
        text = text.Replace("$3", word3);
        popupDes.text = text;
    }
    //隐藏
    public void PopupInfoHide()
    {
        this.gameObject.SetActive(false);
    }

    #endregion

    #region EventFunction
    /// <summary>
    /// 点击取消按钮
    /// </summary>
    private void OnCancelBtnClick()
    {
        SetClearInfo();
        //判断为出阵界面则直接退出游戏场景
        if (string.Equals(SceneManager.GetActiveScene().name, "GameScene"))
        {
            FormulaBase.StageBattleComponent.Instance.Exit("MainUIScene");
        }
    }
    /// <summary>
    /// 点击跳转界面按钮
    /// </summary>
    private void OnGotoBtnClick()
    {
        SetClearInfo();
        // Ids 1, 2 and 5 open purchase popups. Id 4 deducts num diamonds and, only if that
        // succeeds, logs the spend and unlocks the song through downInfoItem, which must be set
        // beforehand. Any other id only closes.
        switch (popupId)
        {
            case 1://获取能量
                UIManagers.Instance.OpenUI(UIType.BuyPhysicalPopup);
                break;
            case 2://获取金币
                UIManagers.Instance.OpenUI(UIType.BuyCoinPopup);
                break;
            case 4://钻石购买歌曲
                if (LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, -num))
                {
                    Engin_TalkingDataGA.Instance.OnUseInventedBi(UseInventedBi_Type.LockSong, 1, num);//一次钻石消费统计【歌曲解锁】
                    downInfoItem.DiamondBuySong();
                }
                else
                {
                    UIManagers.Instance.OpenUI(UIType.BuyDiamondPopup);
                }
                break;
            case 5://更换角色，钻石不足
                UIManagers.Instance.OpenUI(UIType.BuyDiamondPopup);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 清理当前界面数据
    /// </summary>
    private void SetClearInfo()
    {
        popupName.text = string.Empty;
        popupDes.text = string.Empty;
        // Plays the slide tween backward; the object itself is not deactivated here.
        popupTwe.PlayReverse();
    }

    #endregion
}

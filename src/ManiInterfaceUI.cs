/*
 * Runs the game's home page. Awake finds the buttons by path and wires their clicks by method
 * name. Start opens the notice panel after a short delay when it has not been shown and is allowed
 * today. It also hides the sign-in button until server time reaches the configured show time, and
 * hides the ranking button in the audit version. OnEnable decides by chance whether to show the
 * ticket panel, and Update keeps the sign badge in step with PlayerManager.isSign every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///
/// 游戏首页
/// 
/// </summary>
public class ManiInterfaceUI : UIBaseMono {

	#region variable

    private UIButton ferrModeItemBtn;

    /// <summary>
    /// Tracks the function-button tween direction. It starts false, so the first click on the
    /// hide/show button plays the tween forward.
    /// </summary>
    private bool isShow;
    private UISprite ferrModeItem;

    private TweenScale functionTwe;
    private UIButton hideShowBtn;
    private UIButton signBtn;
    private UIButton downloadBtn;
    private UIButton rankingListBtn;

	private string rolePath = "Prefabs/girls/girls_animation/";
	private string petPath = "Prefabs/Pets/";

    public GameObject signNumBg;

    #endregion

	#region interface

	protected override UIType GetUIType()
	{
		return UIType.ManiInterfaceUI;
	}

	#endregion


	#region Unity function
	// Use this for initialization
	void Awake () {
		// The same object supplies both the button and its sprite.
		ferrModeItemBtn = this.transform.Find("ExhibitionWindow/FerrModeItemBtn").GetComponent<UIButton>();
		ferrModeItem = this.transform.Find ("ExhibitionWindow/FerrModeItemBtn").GetComponent<UISprite> ();

		EventDelegate ed_1 = new EventDelegate (this, "OnFerrModeItemBtn");
		ferrModeItemBtn.onClick.Add (ed_1);


        functionTwe = this.transform.Find("FunctionInfo/functionBtns").GetComponent<TweenScale>();
        hideShowBtn = this.transform.Find("FunctionInfo/HideShowBtn").GetComponent<UIButton>();
        signBtn = this.transform.Find("FunctionInfo/functionBtns/SignBtn").GetComponent<UIButton>();
        downloadBtn = this.transform.Find("FunctionInfo/functionBtns/DownloadBtn").GetComponent<UIButton>();
        rankingListBtn = this.transform.Find("FunctionInfo/functionBtns/RankingListBtn").GetComponent<UIButton>();


        EventDelegate ed_2 = new EventDelegate(this, "OnHideShowBtnClick");
        hideShowBtn.onClick.Add(ed_2);

        EventDelegate ed_3 = new EventDelegate(this, "OnSignBtnClick");
        signBtn.onClick.Add(ed_3);

        EventDelegate ed_4 = new EventDelegate(this, "OnDownloadBtnClick");
        downloadBtn.onClick.Add(ed_4);

        EventDelegate ed_5 = new EventDelegate(this, "OnRankingListBtnClick");
        rankingListBtn.onClick.Add(ed_5);
	}

    void Start () {
        if (!LoginManager.Instance.isNoticeShowed &&  LoginManager.Instance.IsShowAbleToday()) {
            // OpenNoticePanel opens the notice after a 0.15 second wait. NoticePanel sets
            // isNoticeShowed when it is closed, so later starts of this page skip it.
            StartCoroutine(OpenNoticePanel());
        }

        LoginManager.Instance.OnChangeRoleEvent += ChangeRole;

        //是否显示签到面板的按钮
        if(ShowSign()){
            signBtn.gameObject.SetActive(true);
        }else{
            signBtn.gameObject.SetActive(false);
        }
        //审核版本获取不到排行榜
        if(VersionManager.Instance.IsAuditVersion()){
            rankingListBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示签到面板
    /// </summary>
    /// <returns></returns>
    private bool ShowSign(){
        // Sign-in becomes visible once server time reaches the show time; equal times count as
        // visible.
        DateTime _signTime = ShowStatusManager.Instance.GetSignInShowTime();
        DateTime newTime = LoginManager.Instance.currentServerTime;
        if (newTime < _signTime) {
            return false;
        }
        return true;
    }

    void Update () {
        if(PlayerManager.isSign){
           signNumBg.SetActive(false);
        }else{
           signNumBg.SetActive(true);
        }
    }
    #endregion

    #region 

    public void OnEnable(){
        // Runs on every enable, so the chance roll repeats each time the home page is shown.
        if(ChannelManager.Instance.IsEnableBlackApk() && IsShowJF()){
            JFPanelUI.Instance.ShowJF();
            JFPanelUI.Instance.type = JFType.Free;
        }else{
            JFPanelUI.Instance.HideJF ();
        }
    }

    /// <summary>
    /// 打开通知界面
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenNoticePanel() {
        yield return new WaitForSeconds(0.15f);
        UIManagers.Instance.OpenUI(UIType.NoticePanel);
    }

    /// <summary>
    /// 点击游玩模式按钮
    /// </summary>
    private void OnFerrModeItemBtn () {
		ShowAndHideUI ();
       
        // ShowAndHideUI closes this page first. Chapter select then opens in free mode with the
        // difficulty and chapter kept in SongManager.
        UIManagers.Instance.OpenUI_ChapterSongSelectUI(SoundModeType.Freemode_Base, SongManager.difficultyType, SongManager.ModeChapterId);
    }

	/// <summary>
	/// 点击路加模式按钮 (已由守擂赛模式代替)
	/// </summary>
	private void OnDekaronModeItemBtn(){
	}
	/// <summary>
	/// 点击对战模式按钮（被屏蔽）
	/// </summary>
	private void OnBattleModeItemBtn(){
	}
	/// <summary>
	/// 隐藏与进入游戏关卡界面
	/// </summary>
	private void ShowAndHideUI(){
		//进入游戏时隐藏
		UIManagers.Instance.CloseUI (UIType.ManiInterfaceUI);
        MissionNoticePanel.Instance.UnActiveMissionNoticePanelObj();
	}
    /// <summary>
    /// 切换人物接口
    /// </summary>
    /// <param name="id"></param>
	private void ChangeRole(int id){
	}

    private void OnHideShowBtnClick(){
        if (isShow) {
            functionTwe.PlayReverse();
            isShow = false;
        } else {
            functionTwe.PlayForward();
            isShow = true;
        }
    }

    private void OnSignBtnClick(){
        

        UIManagers.Instance.OpenUI(UIType.SignRewardPopup);
    }

    private void OnDownloadBtnClick(){
        UIManagers.Instance.OpenUI_DownloadSoundPopup(1);
    }

    private void OnFriendsBtnClick(){
        
    }

    /// <summary>
    /// 成就界面按钮接口(已隐藏)
    /// </summary>
    private void OnAchieveBtnClick()
    {
    }
    /// <summary>
    /// 排行榜界面接口
    /// </summary>
    private void OnRankingListBtnClick()
    {
        Debug.Log("OnRankingListBtnClick>>排行榜...");
        UIManagers.Instance.OpenUI(UIType.UserRankPanel);
    }

    /// <summary>
    /// 是否显示购买鉴赏票弹窗
    /// </summary>
    /// <returns></returns>
    private bool IsShowJF(){
        //显示机率
        int _rate = ChannelManager.Instance.currentChannelInfo.payPoint1;
        //随机
        int _num = UnityEngine.Random.Range(0,100);

        // Random.Range with int bounds excludes the upper bound, so _num is 0..99 and the check
        // passes for any _num up to _rate. Example: payPoint1 30 passes 31 of 100 values (31%). A
        // value of 99 or more always shows, and a negative value never does.
        if(_rate >= _num){
            return true;
        }
        return false;
    }

    private void OnMoreGameBtn()
    {
    }

    #endregion
}

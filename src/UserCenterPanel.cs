/*
 * Shows the current user's profile popup with tweened open and close, plus a change-name popup
 * whose input is checked against a word filter before the nickname is sent. Awake caches the
 * widgets and hides the change-name popup; OnEnable refreshes the head icon and plays the open
 * tweens, and UIShow fills the nickname, VIP and star labels from LoginManager's user record.
 * Closing plays the tweens in reverse and asks UIManagers to close the panel when the scale tween
 * finishes. A confirmed rename shows the mask and sends the name; on completion it hides the mask,
 * refreshes the labels and hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UserCenterPanel : UIBaseMono
{
	private UserInfo userInfo;

	//userCenter panel
	private TweenAlpha tweenAlphaCenter;
	/// <summary>
	/// Finish callbacks are kept in fields so the same instance can be added before a reverse play
	/// and removed once it fires.
	/// </summary>
	EventDelegate hideCenterDel;

	#region userInfo
	private GameObject UserInfoPopup;
	
	private UILabel nickNameUserPanel;
	private UILabel vipLevelUserPanel;
	private UILabel roleStarUserPanel;
	private UIButton changeNameBtn;
	private UIButton closeBtnUserPanel;
	private UISprite headIconUserPanel;


	private TweenAlpha tweenAlphaUserInfo;
	private TweenScale tweenScaleUserInfo;
	private TweenPosition tweenPosUserInfo;
	EventDelegate hideUserInfoDel;
	#endregion

	#region changeNamePopup
	private GameObject ChangeNamePopup;
	
	private UIInput nameInput;
	
	private UIButton OkBtnChangeNamePopup;
	private UIButton CloseChangeNamePopup;
	private UILabel warmTxt;
	
	private TweenAlpha tweenAlphaChangeName;
	private EventDelegate hideChaneNameDel1;

	//非法字符
	public List<string> filterWords = new List<string>();
	
	/// <summary>
	/// Each character becomes one filter entry through AddSpecialWords; the doubled backslash in
	/// the literal is a single character.
	/// </summary>
	[HideInInspector]
	public string specialWords = "~！!@#$%^&*()_-+=[]{}【】|\\/";
	#endregion
	void Awake(){
		tweenAlphaCenter = this.gameObject.GetComponent<TweenAlpha>();
		hideCenterDel = new EventDelegate(this,"OnHideCenterDelFinish");

		UserInfoPopup = transform.Find ("Info").gameObject;
		if(UserInfoPopup != null){
			headIconUserPanel = UserInfoPopup.transform.Find("HeadIcon/HeadSp").GetComponent<UISprite>();
			nickNameUserPanel = UserInfoPopup.transform.Find("Nick").GetComponent<UILabel>();
			vipLevelUserPanel = UserInfoPopup.transform.Find("VipLevel").GetComponent<UILabel>();
			roleStarUserPanel = UserInfoPopup.transform.Find("RoleStar").GetComponent<UILabel>();
			changeNameBtn = UserInfoPopup.transform.Find("ChangeNameBtn").GetComponent<UIButton>();
			closeBtnUserPanel = UserInfoPopup.transform.Find("CloseBtn").GetComponent<UIButton>();

			EventDelegate.Add(changeNameBtn.onClick,OnChangeNameBtnClick);
			EventDelegate.Add(closeBtnUserPanel.onClick,OnCloseBtnUserPanelClick);

			tweenScaleUserInfo = UserInfoPopup.GetComponent<TweenScale>();
			tweenPosUserInfo = UserInfoPopup.GetComponent<TweenPosition>();
			hideUserInfoDel = new EventDelegate(this,"OnHideUserInfoDelFinish");

			UserInfoPopup.SetActive(true);
		}

		//changeName
		ChangeNamePopup = transform.Find ("ChangeNamePopup").gameObject;
		if(ChangeNamePopup != null){

			nameInput = ChangeNamePopup.transform.Find ("Info/NameInput").GetComponent<UIInput>();
			OkBtnChangeNamePopup = ChangeNamePopup.transform.Find ("Info/OkBtn").GetComponent<UIButton>();
			CloseChangeNamePopup = ChangeNamePopup.transform.Find ("Info/CloseBtn").GetComponent<UIButton>();
			warmTxt = ChangeNamePopup.transform.Find ("Info/WarmTxt").GetComponent<UILabel>();
			warmTxt.text = string.Empty;

			tweenAlphaChangeName = ChangeNamePopup.GetComponent<TweenAlpha>();
			hideChaneNameDel1 = new EventDelegate(this,"OnHideChaneNameDel1Finish");

			EventDelegate del5 = new EventDelegate (this, "OnOkBtnChangeNamePopupClick");
			OkBtnChangeNamePopup.onClick.Add (del5);
			EventDelegate del6 = new EventDelegate (this, "OnCloseChangeNamePopupClick");
			CloseChangeNamePopup.onClick.Add (del6);

			ChangeNamePopup.SetActive(false);
		}
	}

	void Start () {
		LoginManager.Instance.OnChangeRoleEvent += new LoginManager.ChangeRoleDel (ChangeRoleEvent);

	}
	
	void Update () {
	

	}

	public void OnEnable(){
		// Assigns the config list itself, not a copy, so later changes to ConfigManager's list
		// show here too.
		filterWords = ConfigManager.Instance.filterWords;
		ChangeRoleEvent (LoginManager.Instance.userInfo.roleType);
		tweenScaleUserInfo.PlayForward();
		tweenPosUserInfo.PlayForward();
	}

	void ChangeRoleEvent(int id){
		
		// The head icon sprite comes from the "Headicon" column of the "rolein" config row keyed
		// by role id; an empty value falls back to the default sprite name.
		string headName = ConfigPool.Instance.GetConfigValue("rolein",id.ToString(),"Headicon").ToString();
		if(string.IsNullOrEmpty(headName)){
			headName = "Headicon_bodi";
		}
		if(headIconUserPanel != null){
			headIconUserPanel.spriteName = headName;
		}
	}
	protected override UIType GetUIType(){
		return UIType.UserCenterPanel;
	}
	public override void UIShow(){
		base.UIShow ();
		InitUserInfoPanel ();
	}
	private void InitUserInfoPanel(){
		Debug.Log("InitUserInfoPanel...");
		//init UserInfoPanel
		userInfo = LoginManager.Instance.userInfo;
		if(userInfo != null){
			nickNameUserPanel.text = userInfo.nickName;
			vipLevelUserPanel.text = userInfo.vipLevel.ToString();
			roleStarUserPanel.text = userInfo.star.ToString();
			Debug.Log("userInfo >>> "+userInfo.nickName);
		} else
			Debug.LogError("用户信息不存在!!!");
	}
	void HideInfoPopup(){
		if(tweenScaleUserInfo != null){
			// Only the scale tween carries the finish callback, so the panel closes when scaling
			// back ends while the position tween reverses alongside.
			tweenScaleUserInfo.AddOnFinished(hideUserInfoDel);
			tweenScaleUserInfo.PlayReverse();
		}
		if(tweenPosUserInfo != null){
			tweenPosUserInfo.PlayReverse();
		}
	}
	void OnHideUserInfoDelFinish(){
		// Detached here so the callback does not stay attached after this close.
		tweenScaleUserInfo.RemoveOnFinished(hideUserInfoDel);
		UIManagers.Instance.CloseUI(UIType.UserCenterPanel);
	}


	void OnChangeNameBtnClick(){
		Debug.Log ("OnChangeNameBtnClick...");
		ShowChangeNamePanel ();
	}
	void OnCloseBtnUserPanelClick(){
		HideInfoPopup();
	}

	void ShowChangeNamePanel(){
		Debug.Log ("ShowChangeNamePanel");
		warmTxt.text = string.Empty;

		if(tweenAlphaChangeName != null){
			Debug.Log ("ShowChangeNamePanel>>tweenAlphaChangeName");
			ChangeNamePopup.SetActive(true);
			tweenAlphaChangeName.enabled = true;
			// Opens over half a second; hiding uses 0.1 seconds, so each direction sets its own
			// duration before playing.
			tweenAlphaChangeName.duration = 0.5f;
			tweenAlphaChangeName.PlayForward ();
		}
	}
	void HideChangeNamePanel(){
		Debug.Log ("HideAboutPanel");
		if(tweenAlphaChangeName != null){
			tweenAlphaChangeName.duration = 0.1f;
			tweenAlphaChangeName.AddOnFinished(hideChaneNameDel1);
			tweenAlphaChangeName.PlayReverse();
		}
	}
	
	void OnHideChaneNameDel1Finish(){
		Debug.Log ("OnHideChaneNameDel1Finish>>");
		// The tween is disabled and the popup deactivated only after the fade-out ends, then the
		// callback is detached so a later forward play does not trigger this hide.
		tweenAlphaChangeName.enabled = false;
		ChangeNamePopup.SetActive(false);
		//注销监听
		tweenAlphaChangeName.RemoveOnFinished(hideChaneNameDel1);
	}

	void OnOkBtnChangeNamePopupClick(){

		string str = nameInput.value.Trim();
		//非法字符检验
		if(string.IsNullOrEmpty(str)){
			// An empty name is ignored with no message; warmTxt is only set by the filter result.
			return;
		}
		string filterMsg = string.Empty;
		// A true result from filter is treated as a banned word: the warning is shown and nothing
		// is sent. The word list comes straight from ConfigManager, not from this panel's
		// filterWords field.
		bool flag = AlvadexTool.Util.filter (str,out filterMsg,ConfigManager.Instance.filterWords.ToArray(),1,false,false,"*");
		if(flag){
			Debug.Log ("含有非法字符！！！");
			warmTxt.text = "含有非法字符,请重新输入。";
			return;
		} else {
			Debug.Log ("不含非法字符~");
			warmTxt.text = string.Empty;
			//修改名字
			if(!string.IsNullOrEmpty(str)){

				LoginManager.Instance.ShowMask(true);
				// userInfo is set in InitUserInfoPanel, so this needs UIShow to have run first.
				userInfo.OnChangeNickName(str,OnChangeNameComplete);


			}
		}
	}
	public void AddSpecialWords(){
		List<string> words = new List<string> ();
		// Splits specialWords into one-character strings, so "~！!" gives "~", "！" and "!", and
		// appends them to LoginManager's filter list.
		for(int i = 0; i < specialWords.Length; i++){
			string s = specialWords.Substring(i,1);
			words.Add(s);
		}
		LoginManager.Instance.filterWords.AddRange (words);
	}
	void OnChangeNameComplete(){
		LoginManager.Instance.HideMask();
		InitUserInfoPanel();
		HideChangeNamePanel();

	}
	void OnCloseChangeNamePopupClick(){
		Debug.Log ("OnCloseChangeNamePopupClick>>");
		//clear
		nameInput.value = string.Empty;
		HideChangeNamePanel();
	}
	void OnCancelBtnChangeNamePopupClick(){
		Debug.Log ("OnCancelBtnChangeNamePopupClick>>");
		nameInput.value = string.Empty;
		HideChangeNamePanel();
	}
	public void ChangeNickName(string name){
		if(!string.IsNullOrEmpty(name)){
			// Both public rename helpers pass a null callback, so they skip the mask, label
			// refresh and popup hide done for the button path.
			userInfo.OnChangeNickName(name,null);
		}
	}
	public void OnChangeNickName(string nickname){
		userInfo.OnChangeNickName (nickname,null);
	}
}

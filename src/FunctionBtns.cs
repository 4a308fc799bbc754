/*
 * Switches the admin screen between six panels, one per tab button, and marks the active tab with
 * a shared highlight image. Awake caches the panels under the scene's "UI Root" object and the
 * buttons under this object, wires the clicks, then hides every panel and opens the user panel.
 * Each tab handler follows the same order: hide all, activate its own panel, then move the
 * highlight onto its button. The quit button only closes the application and leaves the panels as
 * they are.
 */
using UnityEngine;

public class FunctionBtns : MonoBehaviour {

	private GameObject uiRoot;
	private GameObject codePanel;
	private GameObject awardPanel;
	private GameObject noticePanel;
	private GameObject userPanel;
	private GameObject activityPanel;
	private GameObject emailPanel;


	private UIButton codeBtn;
	private UIButton awardBtn;
	private UIButton noticeBtn;
	private UIButton userBtn;
	private UIButton quitBtn;
	private UIButton activityBtn;
	private UIButton emailBtn;

	private GameObject selectedImg;

	void Awake(){
		uiRoot = GameObject.Find ("UI Root");
		// The panel fields are only filled when a "UI Root" object exists; HideAllPanel and every
		// tab handler dereference them.
		if(uiRoot != null){
			codePanel = uiRoot.transform.Find ("CodePanel").gameObject;
			awardPanel = uiRoot.transform.Find ("AwardPanel").gameObject;
			noticePanel = uiRoot.transform.Find ("NoticePanel").gameObject;
			userPanel = uiRoot.transform.Find ("UserPanel").gameObject;
			activityPanel = uiRoot.transform.Find ("ActivityPanel").gameObject;
			emailPanel = uiRoot.transform.Find ("EmailPanel").gameObject;
		}

		selectedImg = transform.Find ("selectedImg").gameObject;
		selectedImg.SetActive (false);
		userBtn = transform.Find ("userBtn").GetComponent<UIButton> ();
		codeBtn = transform.Find ("codeBtn").GetComponent<UIButton> ();
		awardBtn = transform.Find ("awardBtn").GetComponent<UIButton> ();
		noticeBtn = transform.Find ("noticeBtn").GetComponent<UIButton> ();
		quitBtn = transform.Find ("quitBtn").GetComponent<UIButton> ();
		activityBtn = transform.Find ("activityBtn").GetComponent<UIButton>();
		emailBtn = transform.Find ("emailBtn").GetComponent<UIButton>();

		EventDelegate.Add (userBtn.onClick, OnUserBtnClick);
		EventDelegate.Add (codeBtn.onClick, OnCodeBtnClick);
		EventDelegate.Add (noticeBtn.onClick, OnNoticeBtnClick);
		EventDelegate.Add (awardBtn.onClick, OnAwardBtnClick);
		EventDelegate.Add (quitBtn.onClick, OnQuitBtnClick);
		EventDelegate.Add (activityBtn.onClick, OnAcitvityBtnClick);
		EventDelegate.Add (emailBtn.onClick,OnEmailBtnClick);

		HideAllPanel ();
		// Calling the user handler directly makes the user panel the start tab, with its button
		// highlighted.
		OnUserBtnClick ();
	}
	void OnEmailBtnClick(){
		Debug.Log ("OnEmailBtnClick");
		HideAllPanel ();
		emailPanel.SetActive (true);
		OnSelected (emailBtn.gameObject);
	}

	void OnAcitvityBtnClick(){
		HideAllPanel ();
		activityPanel.SetActive (true);
		OnSelected (activityBtn.gameObject);
	}

	void OnUserBtnClick(){
		HideAllPanel ();
		userPanel.SetActive(true);
		OnSelected(userBtn.gameObject);
	}

	void OnNoticeBtnClick(){
		HideAllPanel ();
		noticePanel.SetActive (true);
		OnSelected (noticeBtn.gameObject);
	}
	void OnQuitBtnClick(){
		Debug.Log ("OnQuitBtnClick");
		Application.Quit();
	}
	
	void OnAwardBtnClick(){
		Debug.Log ("OnAwardBtnClick");
		HideAllPanel ();
		awardPanel.SetActive (true);
		OnSelected (awardBtn.gameObject);
	}

	void OnCodeBtnClick(){
		Debug.Log ("OnCodeBtnClick");
		HideAllPanel ();
		codePanel.SetActive (true);
		OnSelected (codeBtn.gameObject);
	}
	
	void Start () {
	
	}

	void Update () {
	
	}

	/// <summary>
	/// Adding a panel means adding it here as well, or it stays visible after switching tabs.
	/// </summary>
	void HideAllPanel(){
		codePanel.SetActive(false);
		awardPanel.SetActive(false);
		noticePanel.SetActive (false);
		userPanel.SetActive (false);
		activityPanel.SetActive (false);
		emailPanel.SetActive (false);
	}

	void  OnSelected(GameObject parentGo){
		if(selectedImg != null){
			selectedImg.SetActive (true);
			// Reparenting, then zeroing the local position and resetting the local scale, puts the
			// single highlight centered on the new button at unit scale, whatever that button's
			// own transform is.
			selectedImg.transform.parent = parentGo.transform;
			selectedImg.transform.localPosition = Vector3.zero;
			selectedImg.transform.localScale = Vector3.one;
		}
	}
}

/*
 * The song download screen. Start splits the song count into chapters of 8 and gives each chapter
 * scroll view its share of songs. It numbers the DownloadBtn children from 1 and opens the help
 * panel on first entry. ChapterInfoShow sets each chapter button's visible and selected state,
 * then shows only the matching scroll view through ChapterShowAndHide.
 */
using UnityEngine;
using System.Collections.Generic;

public class DownloadSoundPopup : UIBaseMono {
	
	public static DownloadSoundPopup Instance { get; private set; }

	public GameObject[] goScrollView;
	
	private UIButton downloadSoundCloseBtn;
	private Transform downloadBtns;
	private UIButton helpBtn;
	
	private int chapterNum;
	private int soundNum;
	
	private List<DownloadBtn> myDsBtn = new List<DownloadBtn> ();

	protected override UIType GetUIType ()
	{
		return UIType.DownloadSoundPopup;
	}
	
	void Awake()
	{
		Instance = this;
		
		downloadBtns = transform.Find ("DownloadSoundInfo/DownloadBtns");
		downloadSoundCloseBtn = transform.Find ("DownloadSoundCloseBtn").GetComponent<UIButton> ();
		helpBtn = transform.Find ("HelpBtn").GetComponent<UIButton> ();
		
		EventDelegate closeClick = new EventDelegate (this, "DownloadSoundCloseBtnClick");
		downloadSoundCloseBtn.onClick.Add (closeClick);
		
		EventDelegate helpClick = new EventDelegate (this, "OnHelpBtnClick");
		helpBtn.onClick.Add (helpClick);
	}
	
	void Start () {
		soundNum = SongManager.Instance.songInfoDict.Count;
		// The chapter count rounds up. For 19 songs, 19/8 = 2, plus 1 for the remainder of 3,
		// gives 3 chapters.
		chapterNum = soundNum / 8;
		if (soundNum % 8 != 0) {
			chapterNum += 1;
		}
		
		for (int i = 0; i < chapterNum; i++) {
			// The last chapter gets the remainder: with 19 songs, chapter 3 gets 19 - 2*8 = 3, and
			// the others get 8. goScrollView must hold at least chapterNum entries.
			if (i + 1 == chapterNum) {
				goScrollView [i].GetComponent<DownloadSoundScrollView> ().ItemInit (i + 1, soundNum - i * 8);
			}
			else {
				goScrollView [i].GetComponent<DownloadSoundScrollView> ().ItemInit (i + 1, 8);
			}
		}
		
		int num = 0;

		// Only children with a DownloadBtn are counted, so myChapter follows child order starting
		// at 1.
		foreach (Transform item in downloadBtns) {
			if (item.GetComponent<DownloadBtn> () != null) {
				num += 1;
				item.GetComponent<DownloadBtn> ().myChapter = num;
				myDsBtn.Add (item.GetComponent<DownloadBtn> ());
			}
		}
		
		
		int firstIn = PlayerPrefs.GetInt ("OneDSP");
		//第一次自动打开帮助界面
		if (firstIn == 0) {
			HelpPanel.Instance.ShowHelpInfo (14,505,275);
			PlayerPrefs.SetInt ("OneDSP",1);
		}
	}
	
	private void OnHelpBtnClick()
	{
		HelpPanel.Instance.ShowHelpInfo (14, 505, 275);
	}
	
	/// <summary>
	/// 设置可见章节和对应的列表显示
	/// </summary>
	/// <param name="_chapter">Chapter.</param>
	public void ChapterInfoShow(int _chapter)
	{
		//设置可见章节
		for (int i = 0; i < myDsBtn.Count; i++) {
			// _chapter starts at 1, so chapter 2 selects index 1. Buttons at or past chapterNum
			// are hidden.
			if (i < chapterNum) {
				if (i == _chapter - 1) {
					myDsBtn [i].DownloadBtnInit (true, true);
				}
				else {
					myDsBtn [i].DownloadBtnInit (true, false);
				}
			}
			else {
				myDsBtn [i].DownloadBtnInit (false, false);
			}
		}
		
		ChapterShowAndHide (_chapter);
	}
	
	public void ChapterShowAndHide(int _chapter)
	{
		//列表显示
		for (int i = 0; i < goScrollView.Length; i++) {
			if (i + 1 == _chapter) {
				goScrollView [i].SetActive (true);
			}
			else {
				goScrollView [i].SetActive (false);
			}
			Debug.Log (" :+"+goScrollView [i].name);
		}
	}
	
	private void DownloadSoundCloseBtnClick()
	{
		UIManagers.Instance.CloseUI (UIType.DownloadSoundPopup);
	}
}

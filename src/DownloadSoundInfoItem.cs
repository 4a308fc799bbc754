/*
 * One row in the song download list. DownloadSoundInit loads the song's SongInfo and uses its
 * lock, download and award flags to choose which controls to show. Each button moves the row on
 * one step: unlock (with stars, or through a PopupInfo prompt), download through DownloadPopup,
 * then collect the diamond reward. The row listens to DownloadPopup.SoundDownloadOk from Start
 * until OnDestroy. Each change is written back to the song and pushed with UpdateSongInfoCloud.
 */
using UnityEngine;
using System;

public class DownloadSoundInfoItem : MonoBehaviour {
	
	[HideInInspector]
	public int itemPos;
	
	private UISprite titleImage;
	private UILabel soundNum;
	private UILabel soundName;
	private UILabel soundStarNum;
	private UILabel receiveStarNum;
	private GameObject soundUnlockBtn;
	private GameObject downloadSoundBtn;
	private GameObject receiveSoundBtn;
	private GameObject receiveSoundOk;
	
	private SongInfo song;
	
	private string songName;

	private int songId;
	/// <summary>
	/// Copies of the SongInfo flags. Here a true isLock means unlocked: it hides the unlock button,
	/// and DiamondBuySong sets it to true. After init only myAward is read again.
	/// </summary>
	private bool myLock;
	private bool myDownload;
	private bool myAward;
	
	void Awake()
	{
		titleImage = transform.Find ("ItemTitleImage").GetComponent<UISprite> ();
		soundNum = transform.Find ("SoundNum").GetComponent<UILabel> ();
		soundName = transform.Find ("SoundName").GetComponent<UILabel> ();
		soundStarNum = transform.Find ("SoundStarNum").GetComponent<UILabel> ();
		receiveStarNum = transform.Find ("ReceiveStarNum").GetComponent<UILabel> ();
		soundUnlockBtn = transform.Find ("SoundUnlockBtn").gameObject;
		downloadSoundBtn = transform.Find ("DownloadSoundBtn").gameObject;
		receiveSoundBtn = transform.Find ("ReceiveSoundBtn").gameObject;
		receiveSoundOk = transform.Find ("ReceiveSoundOk").gameObject;
		
		EventDelegate unlockClick = new EventDelegate (this, "SoundUnlockBtnClick");
		soundUnlockBtn.GetComponent<UIButton> ().onClick.Add (unlockClick);
		
		EventDelegate downloadClick = new EventDelegate (this, "DownloadSoundBtnClick");
		downloadSoundBtn.GetComponent<UIButton> ().onClick.Add (downloadClick);
		
		EventDelegate receiveClick = new EventDelegate (this, "ReceiveSoundBtnClick");
		receiveSoundBtn.GetComponent<UIButton> ().onClick.Add (receiveClick);
	}
	
	void Start () {
		DownloadPopup.SoundDownloadOk += SoundDownloadOk;
	}
	
	void OnDestroy()
	{
		DownloadPopup.SoundDownloadOk -= SoundDownloadOk;
	}
	
	public void DownloadSoundInit(int _id)
	{
		songId = _id;
		
		song = SongManager.Instance.GetSongInfo (songId);
		titleImage.spriteName = song.imageId;
		soundNum.text = itemPos + ".";
		soundName.text = song.songName;
		soundStarNum.text = song.stars.ToString ();
		receiveStarNum.text = song.getDiamond.ToString ();
		
		songName = song.songName;

		myLock = song.isLock;
		myDownload = song.isDownLoad;
		myAward = song.isAward;
		
		// Example: isLock true and isDownLoad false shows only the download button. isLock false
		// shows only the unlock button, whatever the other two flags are.
		if (myLock) {
			soundUnlockBtn.SetActive (false);
			if (myDownload) {
				downloadSoundBtn.SetActive (false);
				if (myAward) {
					receiveSoundBtn.SetActive (false);
					receiveSoundOk.SetActive (true);
				}
				else {
					receiveSoundBtn.SetActive (true);
					receiveSoundOk.SetActive (false);
				}
			}
			else {
				downloadSoundBtn.SetActive (true);
				receiveSoundBtn.SetActive (false);
				receiveSoundOk.SetActive (false);
			}
		}
		else {
			soundUnlockBtn.SetActive (true);
			downloadSoundBtn.SetActive (false);
			receiveSoundBtn.SetActive (false);
			receiveSoundOk.SetActive (false);
		}
	}
	
	private void SoundUnlockBtnClick()
	{
		// With enough stars the song unlocks at once. Otherwise PopupInfo opens with the diamond
		// price and song name, and this row is handed to it as downInfoItem.
		if (song.stars <= LoginManager.Instance.userInfo.star) {
			DiamondBuySong ();			
		} 
		else {
			string str = song.needDiamond.ToString ();
			string str2 = song.songName;
			
		    PopupInfo.Instance.PopupInfoShow (PopupInfoType.UnlockSong, str, str2, string.Empty);
		    PopupInfo.Instance.downInfoItem = this;
		}
	}
	
	/// <summary>
	/// Marks the song unlocked and saves it. If the song-selection list exists, every
	/// SongSelectItem in it updates its icons for this soundId.
	/// </summary>
	public void DiamondBuySong()
	{
		soundUnlockBtn.SetActive (false);
		downloadSoundBtn.SetActive (true);
		PopupText._instance.InstanceText ("解锁成功");
		MissionManager.Instance.MissionCheck ("2034", 1);
		song.isLock = true;
		song.songName =songName;
		song.userName = LoginManager.Instance.userInfo.userName;
		SongManager.Instance.UpdateSongInfoCloud (song, null);
		
		if (ChoiceSongInfo.myItemList == null) {
			return;
		}
		else {
			if (ChoiceSongInfo.myItemList.Count > 0) {
				foreach (SongSelectItem item in ChoiceSongInfo.myItemList) {
					item.LockAndDownloadIcon (song.soundId, true, false);
				}
			}
		}
	}
	
	private void DownloadSoundBtnClick()
	{
		DownloadPopup.Instance.SoundDownloadInfo (songId);
	}
	
	/// <summary>
	/// Every row gets each event, so the id check leaves other rows unchanged. The cached myAward
	/// decides which reward control appears.
	/// </summary>
	public void SoundDownloadOk(int _nowId, bool _isLock, bool _isDown)
	{
		if (songId != _nowId) {
			return;
		}
		downloadSoundBtn.SetActive (false);
			if (myAward) {
				receiveSoundBtn.SetActive (false);
				receiveSoundOk.SetActive (true);
			}
			else {
				receiveSoundBtn.SetActive (true);
				receiveSoundOk.SetActive (false);
			}
		
		song.isLock = _isLock;
		song.isDownLoad = _isDown;
		song.isAward = myAward;
		SongManager.Instance.UpdateSongInfoCloud (song, null);
	}
	
	/// <summary>
	/// Adds getDiamond to the user's diamonds, sets all three flags true and saves. It then logs
	/// the gain and shows language config entry 4 with $1 replaced by the amount.
	/// </summary>
	private void ReceiveSoundBtnClick()
	{
		int starNum = song.getDiamond;
		
		LoginManager.Instance.OnUpdateUserInfo (UserInfoType.diamond, starNum, null);
		receiveSoundBtn.SetActive (false);
		receiveSoundOk.SetActive (true);
		song.isLock = true;
		song.isDownLoad = true;
		song.isAward = true;
		SongManager.Instance.UpdateSongInfoCloud (song, null);

				//TalkingDataGA的钻石打点
				Engin_TalkingDataGA.Instance.OnGetInventedBi (starNum, GetInventedBi_Type.DownSongGet);
				
				string str = ConfigPool.Instance.GetConfigValue ("LanguageConfig", 4.ToString (), "value").ToString ();
				str = str.Replace ("$1", starNum.ToString ());
		
		PopupText._instance.InstanceText (str);
	}
}

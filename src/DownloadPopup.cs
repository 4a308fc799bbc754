/*
 * Shows download progress for one song in a single shared popup. SoundDownloadInfo stores the id,
 * shows the popup and asks SongDownloadManager to download it, with SoundDownloadProgress as the
 * progress callback. That callback fills the bar and raises a flag once progress reaches 1; Update
 * then applies the finished look and clears the flag. The confirm button raises the static
 * SoundDownloadOk event with the stored id, runs two mission checks and resets the popup. Cancel
 * resets it and cancels the download, and Clean always ends by hiding the popup.
 */
using UnityEngine;

public class DownloadPopup : MonoBehaviour {
	
	public static DownloadPopup Instance {
		get;
		private set;
	}
	
	private UISprite progressIcon;
	private UILabel downLoadLabel;
	private GameObject sureBtn;
	private GameObject cancelBtn;
	
	private int itemId;
	
	/// <summary>
	/// Set by the progress callback and read by Update, which applies the finished state once on a
	/// later frame and clears the flag.
	/// </summary>
	private bool isDownloadComplete = false;
	
		public delegate void SoundDownloadOkDelegate(int _id, bool _isLock, bool _isDown);
	public static event SoundDownloadOkDelegate SoundDownloadOk;
	
	void Awake()
	{
		Instance = this;
		progressIcon = transform.Find ("DownloadInfo/ProgressBg/ProgressIcon").GetComponent<UISprite> ();
		downLoadLabel = transform.Find ("DownloadInfo/DownLoadLabel").GetComponent<UILabel> ();
		sureBtn = transform.Find ("DownloadInfo/DownloadSureBtn").gameObject;
		cancelBtn = transform.Find ("DownloadInfo/DownloadCancelBtn").gameObject;
		
		EventDelegate onDownloadSureBtnClick = new EventDelegate (this, "OnDownloadSureBtnClick");
		sureBtn.GetComponent<UIButton> ().onClick.Add (onDownloadSureBtnClick);
		
		EventDelegate onDownloadCancelBtnClick = new EventDelegate (this, "OnDownloadCancelBtnClick");
		cancelBtn.GetComponent<UIButton> ().onClick.Add (onDownloadCancelBtnClick);
	}
	
	void Start () {
		Clean ();
	}
	
	void Update () {
		if (isDownloadComplete) {
			progressIcon.fillAmount = 1;
			downLoadLabel.text = "下载完成";
			sureBtn.SetActive (true);
			cancelBtn.SetActive (false);
			isDownloadComplete = false;
		}
	}
	
	public void SoundDownloadInfo(int _id)
	{
		// Kept so the confirm button can report which song finished.
		itemId = _id;
		gameObject.SetActive (true);
		SongDownloadManager.Instance.DownloadSongById (_id, SoundDownloadProgress);
	}
	
	private void SoundDownloadProgress(float _progress)
	{
		progressIcon.fillAmount = _progress;
		
		if (_progress >= 1) {
			isDownloadComplete = true;
		}
	}
	
	private void OnDownloadSureBtnClick()
	{
		SoundDownloadOk (itemId, true, true);
		MissionManager.Instance.MissionCheck ("2011", 1);
		MissionManager.Instance.MissionCheck ("2035", 1);
		Clean ();
	}
	
	private void OnDownloadCancelBtnClick()
	{
		Clean ();
		SongDownloadManager.Instance.CancelDownload ();
	}
	
	private void Clean()
	{
		sureBtn.SetActive (false);
		cancelBtn.SetActive (true);
		downLoadLabel.text = "下载中";
		progressIcon.fillAmount = 0;
		
		gameObject.SetActive (false);
	}
}

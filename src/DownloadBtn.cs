/*
 * Per-chapter download control with three looks: locked, unlocked but not yet selected, and
 * already selected. A click opens DownloadSoundPopup for myChapter.
 */
using UnityEngine;

public class DownloadBtn : MonoBehaviour
{
		private GameObject downloadBtn;
		private GameObject soundUnlock;
		private GameObject downloadOk;

		private bool isOpen;		// 该章是否是解锁的
		private bool isSelected;	 	// 该章是否被选中过，关联曲库表

		/// <summary>
		/// Hidden from the Inspector, so whoever creates this item must set it before a click.
		/// </summary>
		[HideInInspector]
		public int myChapter;	// 当前标签所属方式象章Index
	
		void Awake ()
		{
				downloadBtn = transform.Find("DownloadBtn").gameObject;
				soundUnlock = transform.Find("SoundUnlock").gameObject;
				downloadOk = transform.Find("DownloadOk").gameObject;
				
				EventDelegate btnEvent = new EventDelegate (this, "OnDownload1BtnClick");
				downloadBtn.GetComponent<UIButton> ().onClick.Add (btnEvent);
		}

		public void DownloadBtnInit (bool _isOpen, bool _isSelected)
		{
				if (_isOpen) {	
						soundUnlock.SetActive (false);
						downloadBtn.GetComponent<UIButton> ().isEnabled = true;
						// Once selected, the button is hidden and the done mark is shown instead.
						if (_isSelected) {		// 已经选中过
								downloadBtn.SetActive (false);
								downloadOk.SetActive (true);
						} else {	// 已经解锁，但未选中
								downloadBtn.SetActive (true);
								downloadOk.SetActive (false);
						}
				} else {	
						// Locked chapters keep the button visible but disabled, alongside the lock
						// mark.
						soundUnlock.SetActive (true);
						downloadBtn.SetActive (true);
						downloadOk.SetActive (false);
						downloadBtn.GetComponent<UIButton> ().isEnabled = false;
				}
		}

		private void OnDownload1BtnClick ()
		{
				DownloadSoundPopup.Instance.ChapterInfoShow (myChapter);
		}
}

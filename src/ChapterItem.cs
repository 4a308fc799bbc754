/*
 * One chapter button in the chapter-selection list. SetInit stores the mode and chapter id, labels
 * chapters 1 to 9 and toggles the lock icon and mask. A click is forwarded to ChapterSongSelect
 * only while isClick is true.
 */
using UnityEngine;

/// Chapter item.
/// 章节选择页面中每一个想的配置
public class ChapterItem : MonoBehaviour
{
		private UIButton thisButton;

		private GameObject maskSprite;
		private UILabel chapterItemLabel;
		private GameObject chapterItemLock;

		/// <summary>
		/// True when SetInit received _isLock as true, which is the case that hides the lock and
		/// mask.
		/// </summary>
		private bool isClick;	// 点击该章节的权限

		private SoundModeType myModeType;

		private int chapterItemID;
	
		private void Awake ()
		{
				thisButton = GetComponent<UIButton> ();
				
				chapterItemLabel = transform.Find ("ChapterItemLabel").GetComponent<UILabel> ();
				chapterItemLock = transform.Find ("ChapterItemLock").gameObject;
				maskSprite = transform.Find ("MaskSprite").gameObject;

				EventDelegate ClickID = new EventDelegate (this, "ClickChapterBtn");
				thisButton.onClick.Add (ClickID);
		}

		public void SetInit (SoundModeType _modeType, int _id, bool _isLock)
		{
				myModeType = _modeType;
				chapterItemID = _id;
				// Ids outside 1 to 9 leave the label text unchanged.
				switch (chapterItemID) {
				case 1:
						chapterItemLabel.text = "第一章";
						break;
				case 2:
						chapterItemLabel.text = "第二章";
						break;
				case 3:
						chapterItemLabel.text = "第三章";
						break;
				case 4:
						chapterItemLabel.text = "第四章";
						break;
				case 5:
						chapterItemLabel.text = "第五章";
						break;
				case 6:
						chapterItemLabel.text = "第六章";
						break;
				case 7:
						chapterItemLabel.text = "第七章";
						break;
				case 8:
						chapterItemLabel.text = "第八章";
						break;
				case 9:
						chapterItemLabel.text = "第九章";
						break;
				}
				
				// A true flag makes the chapter clickable and clears the lock visuals; false shows
				// them and blocks clicks.
				if (_isLock) {
						isClick = true;
						chapterItemLock.SetActive (false);
						maskSprite.SetActive (false);
				} else {
						isClick = false;
						chapterItemLock.SetActive (true);
						maskSprite.SetActive (true);
				}
		}

		private void ClickChapterBtn ()
		{
				if (!isClick)
						return;

				// Difficulty is read from SongManager.difficultyType at click time, not when
				// SetInit runs.
				ChapterSongSelect.Instance.DifficultyChose (myModeType, SongManager.difficultyType, chapterItemID);
		}
}

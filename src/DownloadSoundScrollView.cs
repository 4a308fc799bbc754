/*
 * Fills one chapter's grid with song rows. ItemInit makes up to 8 DownloadSoundInfoItem rows,
 * numbered 1 to 8 within the chapter. For example, chapter 2 starts at index 8, so it shows song
 * ids 9 to 16.
 */
using UnityEngine;
using System.Collections.Generic;

public class DownloadSoundScrollView : MonoBehaviour {
	
	public GameObject infoItemPrefab;
	
	private GameObject dsGrid;
	
	private List<GameObject> infoItem = new List<GameObject>();

	void Awake()
	{
		dsGrid = transform.Find ("DownloadSoundGrid").gameObject;
	}
	
	public void ItemInit(int _chapter, int _count)
	{
		int songCou = SongManager.Instance.songInfoDict.Count;
		int num = 0;
		for (int i = (_chapter - 1) * 8; i < songCou; i++) {
			num += 1;
			GameObject ins = GameObject.Instantiate (infoItemPrefab);
			dsGrid.GetComponent<UIGrid> ().AddChild (ins.transform);
			ins.transform.localScale = infoItemPrefab.transform.localScale;
			ins.GetComponent<DownloadSoundInfoItem> ().itemPos = num;
			
			// Row colliders are enabled only when the chapter has more than 4 songs.
			if (_count <= 4) {
				ins.GetComponent<BoxCollider> ().enabled = false;
			}
			else {
				ins.GetComponent<BoxCollider> ().enabled = true;
			}

			ins.GetComponent<DownloadSoundInfoItem> ().DownloadSoundInit (i + 1);
			infoItem.Add (ins);
			
			if (num >= 8)
				return;
		}
	}
}

/*
 * Shows short text messages by cloning a template item under this panel and destroying each clone
 * a few seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelMessageBehaviours : MonoBehaviour
{

	public GameObject item;

	private const float TIME_ITEM_DESTROY  = 0.5f;


	/// <summary>
	/// The clone is centered at the panel's origin with unit scale, and its first child Text
	/// receives the message.
	/// </summary>
	public  void createItem(string text){
		GameObject itemObj = GameObject.Instantiate (item);
		itemObj.SetActive (true);
		itemObj.transform.parent = transform;
		itemObj.transform.localScale = Vector3.one;
		itemObj.transform.localPosition = Vector3.zero;
		Text txt = itemObj.GetComponentInChildren<Text> ();
		txt.text = text;
        StartCoroutine(this.StartDestroyItem(itemObj, TIME_ITEM_DESTROY));
	}



	/// <summary>
	/// The two waits add up to about 4.5 seconds; the null checks skip clones already destroyed
	/// elsewhere.
	/// </summary>
	IEnumerator StartDestroyItem(GameObject obj,float time){
	
		yield return new WaitForSeconds(time);

		if (obj != null) {
			yield return new WaitForSeconds(4.0f);
			if (obj != null) {
				if (obj != null) {
					GameObject.Destroy (obj);
				}
			}

		}
	}

}

using UnityEngine;
using UnityEngine.UI;

public class MyDragScrowView : UIDragScrollView
{
	void OnDrag (Vector2 delta)
	{
		// Skips the drag when no scroll view is set or this object is inactive. The delta is not
		// used.
		if (!scrollView || !NGUITools.GetActive(this))
			return;
	
		scrollView.Drag();
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

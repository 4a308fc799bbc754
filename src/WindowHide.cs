using UnityEngine;


public class WindowHide : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Hides the parent object, not this one, so the window root must be this object's parent.
	/// </summary>
	private void OnClick()
	{
		transform.parent.gameObject.SetActive(false);
	}
}

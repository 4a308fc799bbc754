/*
 * UI panel base: Show stores the panel type and activates it, Close deactivates it, and
 * destruction drops that type's PopUpManager entry.
 */
using UnityEngine;

public class BaseUIBehaviour : MonoBehaviour
{
	[SerializeField]
	private static int index;

	public UITYPE uiType;

	void OnDestroy()
	{
		PopUpManager.deletePopUpByUIType(uiType);
	}

	public void Show(UITYPE uiType)
	{
		this.uiType = uiType;
		gameObject.SetActive(true);

		
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}

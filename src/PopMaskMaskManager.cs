/*
 * Static owner of one shared mask panel; Awake is a plain method that must be called explicitly,
 * after the prefab field is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopMaskMaskManager 
{
	private static PanelMaskBehaviours panelMaskBehaviours;
	public static UnityEngine.Object Prefable_Prefabs_UI_Mask;
	
	public static void Awake()
	{

		if (panelMaskBehaviours == null)
		{
			PanelMaskBehaviours panelMask = create(RootCanvasBehviour.getInstance().Panel_UI_Tips.transform, 1f);
			panelMaskBehaviours = panelMask;
			hide();

			EventTriggerListener.Get(panelMaskBehaviours.gameObject).onClick = clickHandle;

		}
	}

	private static void clickHandle(GameObject go){
		if (go == panelMaskBehaviours.gameObject) {
			Echo.Log ("点击了遮罩");

			// Clicks are announced as PanelMask_CLICK on the shared dispatcher, with the mask
			// object as the second argument.
			UEvent evt = new UEvent (EventName.PanelMask_CLICK);
			EventProtocol.dispatcher.dispatchEvent (evt, go);
		}
	}

	/// <summary>
	/// show and hide do nothing until Awake has built the mask.
	/// </summary>
	public static void show(float alpha) {
		if (panelMaskBehaviours != null)
		{
			panelMaskBehaviours.gameObject.SetActive(true);
			panelMaskBehaviours.SetAlpha(alpha);
		}
	}

	public static void hide() {
		if (panelMaskBehaviours != null)
		{
			panelMaskBehaviours.gameObject.SetActive(false);
		}
	}

	public static PanelMaskBehaviours create(Transform Transform_parent, float alpha )
	{
		GameObject item = UITool.createUGUI(Prefable_Prefabs_UI_Mask, Transform_parent);

		// The prefab must carry PanelMaskBehaviours; otherwise GetComponent returns null and
		// SetAlpha throws.
		PanelMaskBehaviours panelMaskBehaviours = item.GetComponent<PanelMaskBehaviours>();

		panelMaskBehaviours.SetAlpha(alpha);

		return panelMaskBehaviours;
	}
}

/*
 * Sets the mask's opacity through the CanvasRenderer on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelMaskBehaviours : MonoBehaviour
{
	public 	void SetAlpha(float alpha)
	{
		CanvasRenderer i = GetComponent<CanvasRenderer>();
		i.SetAlpha(alpha);
	}
}

/*
 * Raycasts hit this UI element only when ifNotIgnore is set; otherwise input passes through.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRayIgnore : MonoBehaviour, ICanvasRaycastFilter {
    public bool ifNotIgnore;

	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
		return ifNotIgnore;
	}
}

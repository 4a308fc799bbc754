using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The uGUI popups of Engin_UIManager, one a UITYPE: the first show makes the popup from its view
/// in the root canvas's tips layer, later shows reuse it. The shared mask is shown under it at
/// maskAlpha. A destroyed popup is forgotten; the mask hides when no popup is left.
/// </summary>
public static class PopUpManager
{
    private static Dictionary<UITYPE, BaseUIBehaviour> popUps = new Dictionary<UITYPE, BaseUIBehaviour>();

    public static void showPopUp(UITYPE uitype, Object prefab, float maskAlpha)
    {
        BaseUIBehaviour popUp;
        if (!popUps.TryGetValue(uitype, out popUp) || popUp == null)
        {
            RootCanvasBehviour root = RootCanvasBehviour.getInstance();
            if (root == null)
            {
                Debug.LogError("PopUpManager>> no root canvas for " + uitype);
                return;
            }
            GameObject go = UITool.createUGUI(prefab, root.Panel_UI_Tips.transform);
            if (go == null)
            {
                return;
            }
            popUp = go.GetComponent<BaseUIBehaviour>();
            if (popUp == null)
            {
                popUp = go.AddComponent<BaseUIBehaviour>();
            }
            popUps[uitype] = popUp;
        }
        if (PopMaskMaskManager.Prefable_Prefabs_UI_Mask != null)
        {
            PopMaskMaskManager.Awake();
            PopMaskMaskManager.show(maskAlpha);
        }
        popUp.transform.SetAsLastSibling();
        popUp.Show(uitype);
    }

    public static void deletePopUpByUIType(UITYPE uitype)
    {
        popUps.Remove(uitype);
        if (popUps.Count == 0)
        {
            PopMaskMaskManager.hide();
        }
    }
}

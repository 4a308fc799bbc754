using UnityEngine;

/// <summary>
/// Helpers for the uGUI views.
/// </summary>
public static class UITool
{
    /// <summary>
    /// A copy of the view under parent, at the parent's origin with scale one.
    /// </summary>
    public static GameObject createUGUI(Object prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go == null)
        {
            Debug.LogError("UITool>> not a view: " + prefab);
            return null;
        }
        go.transform.SetParent(parent, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        return go;
    }
}

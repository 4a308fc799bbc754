using UnityEngine;

/// <summary>
/// Creates UI views from their prefabs.
/// </summary>
public static class UITool
{
    public static GameObject createUGUI(Object prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.SetParent(parent, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}

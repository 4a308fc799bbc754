using UnityEngine;

/// <summary>
/// The render layers of the UI and of the characters shown in it.
/// </summary>
public static class Layers
{
    public static int UI = 5;

    public static int Char = 8;

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }
}

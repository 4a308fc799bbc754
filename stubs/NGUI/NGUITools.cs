// Stand-in for NGUI's NGUITools (UI library not rebuilt): the utility functions the game calls.
using UnityEngine;

public static class NGUITools
{
    // Destroys the object; for a Transform or GameObject, the whole object, detached from its parent
    // at once so that its parent no longer counts it.
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        Transform t = obj as Transform;
        GameObject go = t != null ? t.gameObject : obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
            Object.Destroy(go);
            return;
        }
        Object.Destroy(obj);
    }

    // Detaches every child at once (childCount becomes 0) and destroys them.
    public static void DestroyChildren(Transform t)
    {
        if (t == null)
        {
            return;
        }
        while (t.childCount > 0)
        {
            Transform child = t.GetChild(t.childCount - 1);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    // Active in the hierarchy.
    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // Enabled, on an object active in the hierarchy.
    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }
}

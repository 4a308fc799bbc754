/*
 * Unity calls Initialize before the first scene loads; it creates a hidden GameObject carrying
 * this component that survives scene changes.
 */
using UnityEngine;

public class Instance : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        {
          var go = new GameObject("Instance", typeof(Instance)) { hideFlags = HideFlags.HideInHierarchy };
          UnityEngine.Object.DontDestroyOnLoad(go);
            Debug.Log("RuntimeInitializeOnLoadMethod");
        }
    }
}

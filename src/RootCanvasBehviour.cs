using UnityEngine;

/// <summary>
/// The uGUI root canvas: the layer that tips, the popup mask and the popups go in.
/// </summary>
public class RootCanvasBehviour : MonoBehaviour
{
    private static RootCanvasBehviour _instance;

    public GameObject Panel_UI_Tips;

    public static RootCanvasBehviour getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}

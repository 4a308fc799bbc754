using UnityEngine;

/// <summary>
/// The root of a screen opened by UIManager; showing or hiding it switches the whole screen.
/// </summary>
public class UIScene : MonoBehaviour
{
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Hides the screen (its back button).
    /// </summary>
    public void Close()
    {
        SetVisible(false);
    }
}
